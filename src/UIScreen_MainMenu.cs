/*
 * Main menu that animates its vignette and buttons in on enable and animates them out before
 * moving elsewhere. Each action that leaves the menu sets a one-shot callback and starts the
 * buttons' hide animation. Update polls the animations, and once the buttons stop it deactivates
 * them and runs the callback. Each callback opens a popup, and most of those popups show the
 * buttons again on close. Play instead hides both animations; when both stop, it hides the menu
 * and broadcasts an exit message.
 */
using UnityEngine;
using RENNOTIA;

public class UIScreen_MainMenu : UIScreen {
    private delegate void OnHidden();
    
    [SerializeField]
    private Animation m_vignetteAnim = null;
    [SerializeField]
    private string m_vignetteAnimShow = null;
    [SerializeField]
    private string m_vignetteAnimHide = null;
    [SerializeField]
    private Animation m_buttonsAnim = null;
    [SerializeField]
    private string m_buttonsAnimShow = null;
    [SerializeField]
    private string m_buttonsAnimHide = null;

    [SerializeField]
    private GameObject m_vignetteContent = null;
    [SerializeField]
    private GameObject m_buttonsContent = null;

    [SerializeField]
    private GameObject m_profilesButton = null;

    private bool m_isHideButtons = false;
    private bool m_isCloseMenu = false;
    /// <summary>
    /// Static flag: while true, ShowButtons does nothing, so the buttons stay hidden even when a
    /// popup closes; set through SetIsCreatingProfile.
    /// </summary>
    private static bool m_isCreatingProfile = false;

    private OnHidden m_onButtonsHidden = null;
    private OnHidden m_onMenuHidden = null;

    public override void OnEnable()
    {
        base.OnEnable();
        
        GameData gameData = GameData.GetInstance();
        if (gameData == null)
        {
            return;
        }

        // The profiles button appears only when at least one profile exists.
        if (gameData.GetProfilesCount() < 1)
        {
            m_profilesButton.SetActive(false);
        }
        else
        {
            m_profilesButton.SetActive(true);
        }

        // Clears flags left from a previous visit so Update does not fire stale hide or close
        // actions.
        m_isCloseMenu = false;
        m_isHideButtons = false;

        m_vignetteAnim.Play(m_vignetteAnimShow);
        ShowButtons();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    private void Update()
    {
        // Waits for the hide animation to end before deactivating; the callback is cleared after
        // one call.
        if (m_isHideButtons && !m_buttonsAnim.isPlaying)
        {
            m_buttonsContent.SetActive(false);
            if (m_onButtonsHidden != null)
            {
                m_onButtonsHidden();
                m_onButtonsHidden = null;
            }

            m_isHideButtons = false;
        }

        // Both animations must stop before the menu is hidden, so a still-running vignette delays
        // it.
        if (m_isCloseMenu && !m_buttonsAnim.isPlaying && !m_vignetteAnim.isPlaying)
        {
            SGSceneManager.GetInstance().HideMenu();
            if (m_onMenuHidden != null)
            {
                m_onMenuHidden();
                m_onMenuHidden = null;
            }
            com.ootii.Messages.MessageDispatcher.SendMessage("OnExitMenu");
            m_isCloseMenu = false;
        }
    }

    public void OnPressedPlay()
    {
        GameData gameData = GameData.GetInstance();
        // First-time players get the profile creation popup after the buttons hide; others go
        // straight to closing the menu.
        if (gameData.IsFirstTimePlayer())
        {
            m_onButtonsHidden = DisplayCreateNewProfile;
            HideButtons();
        }
        else
        {
            PlayGame();
        }
    }

    public void GoToCredits()
    {
        m_onButtonsHidden = DisplayCredits;
        HideButtons();
    }

    public void ShowProfiles()
    {
        m_onButtonsHidden = DisplayProfiles;
        HideButtons();
    }

    public void GoToAchievements()
    {
        m_onButtonsHidden = OnShowAchievements;
        HideButtons();
    }

    public void OpenSettings()
    {
        GameSceneManager.GetInstance().ShowPopup("Popup_Settings");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://social.example/studio");
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://social.example/studio-page/");
    }

    private void PlayGame()
    {
        CloseMenu();
    }

    private void DisplayCredits()
    {
        GameSceneManager.GetInstance().ShowPopup("UIScreen_Credits", null, null, ShowButtons);
    }

    private void CloseMenu()
    {
        m_vignetteAnim.Play(m_vignetteAnimHide);
        m_buttonsAnim.Play(m_buttonsAnimHide);
        m_isCloseMenu = true;
    }

    private void DisplayProfiles()
    {
        GameSceneManager.GetInstance().ShowPopup("Popup_Profiles", null, null, ShowButtons);
    }

    private void DisplayCreateNewProfile()
    {
        // Cancelling the popup brings the buttons back; confirming runs the same close path as
        // Play.
        Popup_Base.OnClickNegative = () => ShowButtons();
        Popup_Base.OnClickPositive = PlayGame;
        GameSceneManager.GetInstance().ShowPopup("Popup_CreateNewProfile");
    }

    /// <summary>
    /// The signature matches the popup close callback so it can be passed to ShowPopup; the
    /// controller argument is not used.
    /// </summary>
    private void ShowButtons(SSController ctrl = null)
    {
        if (m_isCreatingProfile)
        {
            return;
        }

        m_buttonsContent.SetActive(true);
        m_buttonsAnim.Play(m_buttonsAnimShow);
        // Cancels a pending hide so Update does not deactivate the buttons just shown.
        m_isHideButtons = false;
    }

    private void HideButtons()
    {
        m_buttonsAnim.Play(m_buttonsAnimHide);
        m_isHideButtons = true;
    }

    private void OnShowAchievements()
    {
        GameSceneManager.GetInstance().ShowPopup("UIScreen_Achievements", null, null, ShowButtons);
    }

    /// <summary>
    /// Reactivates both content objects; the controller argument is not used.
    /// </summary>
    private void OnReturnFromAchievements(SSController ctrl = null)
    {
        m_buttonsContent.SetActive(true);
        m_vignetteContent.SetActive(true);
    }

    public static void SetIsCreatingProfile(bool isCreatingProfile)
    {
        m_isCreatingProfile = isCreatingProfile;
    }

    public override void OnKeyBack()
    {
    }
}
