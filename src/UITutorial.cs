/*
 * A tutorial that also disables a set of buttons while it runs. It re-enables them on finish, but
 * only when TutorialManager reports this object as the current step.
 */
using UnityEngine;

public class UITutorial : BaseTutorial
{
    [SerializeField]
    private UIButton[] m_disableButtons;

    public override void StartTutorial()
    {
        for (int i = 0; i < m_disableButtons.Length; i++)
        {
            m_disableButtons[i].isEnabled = false;
        }

        base.StartTutorial();
    }

    public override void FinishTutorial()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // A finish call for a step that is not current leaves the buttons disabled and does
        // nothing else.
        if (tutorialManager.IsTutorialActive(gameObject.name))
        {
            for (int i = 0; i < m_disableButtons.Length; i++)
            {
                m_disableButtons[i].isEnabled = true;
            }

            base.FinishTutorial();
        }
    }
}
