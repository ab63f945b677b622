/*
 * Shows and hides a tutorial overlay made of this object's children, and reports completion to
 * TutorialManager. The manager starts it by finding a GameObject whose name equals the step's
 * tutorial ID and calling StartTutorial on its BaseTutorial. FinishTutorial uses the same name to
 * check that this is the current step. While the tutorial is active, the top bar can be held
 * non-interactive.
 */
using UnityEngine;

public class BaseTutorial : MonoBehaviour
{
    [SerializeField]
    protected bool m_disableTopBar;
    
    [SerializeField]
    private EventDelegate[] m_onFinish;

    protected UITopBar m_topBar;

    private bool m_isTutorialActive;
    private bool m_isFinishing;

    /// <summary>
    /// Children start hidden whenever the object is enabled, unless a tutorial is already running
    /// on it.
    /// </summary>
    private void OnEnable()
    {
        if (!m_isTutorialActive)
        {
            for (int i = 0; i < transform.childCount; i++ )
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    protected void Update()
    {
        if (!m_isTutorialActive)
        {
            return;
        }

        // This is checked every frame, so the top bar is switched off again if other code
        // re-enables it during the tutorial. StartTutorial only fetches the bar and does not
        // disable it.
        if (m_topBar != null && m_topBar.IsInteractable())
        {
            if (m_disableTopBar)
            {
                m_topBar.SetInteractable(false);
            }
        }
    }

    public virtual void StartTutorial()
    {
        m_topBar = UIScreen.GetTopBar();

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }

        m_isTutorialActive = true;
    }

    public virtual void FinishTutorial()
    {
        // Stops a nested call made while this one is still running, such as one from an m_onFinish
        // delegate.
        if(m_isFinishing)
        {
            return;
        }

        m_isFinishing = true;

        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // If this tutorial is not the current one, nothing is finished and a later call may try
        // again.
        if (tutorialManager.IsTutorialActive(gameObject.name))
        {
            tutorialManager.FinishCurrentTutorial(gameObject.name);

            // The top bar is given back only when this tutorial was the one holding it disabled.
            if (m_topBar != null && m_disableTopBar)
            {
                m_topBar.SetInteractable(true);
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }

            m_isTutorialActive = false;

            // The delegates run last, after this object is marked inactive and the manager has
            // moved on to the next step or closed the sequence.
            if (m_onFinish != null)
            {
                for (int i = 0; i < m_onFinish.Length; i++)
                {
                    m_onFinish[i].Execute();
                }
            }
        }

        m_isFinishing = false;
    }
}
