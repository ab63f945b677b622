/*
 * Shows and hides a level intro made of a clickable background, a filled panel and a label.
 * Showing it resets everything to full and makes the label pulse. Hiding it disables the button
 * and fades the background, the label and the panel fill to zero over m_endDuration.
 */
using UnityEngine;

public class UILevelIntro : MonoBehaviour
{
    [SerializeField]
    private GameObject m_background;

    [SerializeField]
    private UISprite m_panel;

    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private float m_endDuration = 0.5f;

    public void SetActive(bool active)
    {
        // All three objects are made active in both cases. Hiding works only through alpha and
        // fill, so they stay active afterwards.
        m_background.gameObject.SetActive(true);
        m_panel.gameObject.SetActive(true);
        m_label.gameObject.SetActive(true);

        if (active)
        {
            m_background.GetComponent<UIButton>().enabled = true;
            // A close left the alphas and the fill at zero: they start full again.
            TweenAlpha.Begin(m_background.gameObject, 0f, 1f);
            m_label.alpha = 1f;
            m_panel.fillAmount = 1f;
            TweenAlpha alpha = TweenAlpha.Begin(m_label.gameObject, 0.5f, 0);
            // PingPong makes the label fade from full to zero and back again, 0.5 s each way,
            // repeating.
            alpha.style = UITweener.Style.PingPong;
        }
        else
        {
            // The button is disabled first, so the background cannot be clicked during the
            // fade-out.
            m_background.GetComponent<UIButton>().enabled = false;

            TweenAlpha.Begin(m_background.gameObject, m_endDuration, 0);
            TweenAlpha.Begin(m_label.gameObject, m_endDuration, 0);

            // LeanTween drives the panel's fill from 1 to 0, because the alpha tweens only touch
            // the background and the label.
            LeanTween.value(m_panel.gameObject, 1, 0, m_endDuration).setOnUpdate((float val) =>
            {
                m_panel.fillAmount = val;
            });
        }
    }
}
