/*
 * Restarts the credits scroll tween from its start each time the screen is set up, and closes the
 * popup on the back key or the back button.
 */
using UnityEngine;

public class UIScreen_Credits : UIScreen
{
    [SerializeField]
    private TweenPosition m_creditsTweener = null;

    public override void OnSet(object data)
    {
        base.OnSet(data);

        if (m_creditsTweener != null)
        {
            m_creditsTweener.ResetToBeginning();
            m_creditsTweener.Play();
        }
    }

    public void GoBackToMainMenu()
    {
        SGSceneManager.GetInstance().ClosePopup();
    }

    public override void OnKeyBack()
    {
        GoBackToMainMenu();
    }
}
