/*
 * Base screen that publishes its top bar through a static slot while enabled. When it is shown
 * outside the main menu, it checks for interventions and then for tutorials. OnInterventionEnd is
 * subscribed on show and removed on disable, so tutorials are checked at once when no intervention
 * is active, or after the intervention ends.
 */
using UnityEngine;

public class UIScreen : SGScene
{
    [SerializeField]
    protected UITopBar m_topBar;

    private static UITopBar s_topBar;

    public override void OnEnable()
    {
        base.OnEnable();
        if (m_topBar != null)
        {
            s_topBar = m_topBar;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InterventionManager instance = InterventionManager.GetInstance();
        instance.RemoveOnInterventionEnd(OnInterventionEnd);
    }

    public override void OnSet(object data)
    {
        base.OnSet(data);
    }

    public override void OnShow()
    {
        base.OnShow();
        if (!UIActions.GetInstance().IsScreenActive("UIScreen_MainMenu"))
        {
            InterventionManager instance = InterventionManager.GetInstance();
            instance.AddOnInterventionEnd(OnInterventionEnd);
            instance.CheckForInterventions();
            if (!instance.IsIntereventionActive())
            {
                TutorialManager.GetInstance().CheckForTutorials();
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Only screens with their own top bar clear the shared slot on hide.
        if (m_topBar != null)
        {
            s_topBar = null;
        }
    }

    protected virtual void OnInterventionEnd()
    {
        TutorialManager.GetInstance().CheckForTutorials();
    }

    public static UITopBar GetTopBar()
    {
        return s_topBar;
    }

    public static void SetTopBar(UITopBar topBar)
    {
        s_topBar = topBar;
    }
}
