/*
 * Runs a world map scene. On enable it places the camera, resets the HUD, turns on fog of war for
 * each map level and registers messages; the loading-screen and exit-menu messages show the HUD
 * and GoToMainMenu hides it. Update finishes an animated show or hide once the animation stops: a
 * show turns on map input and checks interventions, a hide saves the camera position and opens the
 * main menu. The static methods work on a shared CameraMovement and on save data, so popups and
 * callbacks can re-run the intervention check and switch map input without an instance. Subclasses
 * extend OnEnable to restore the saved camera and show gates.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using com.ootii.Messages;

public class GameScene_WorldMap : GameScene 
{
#pragma warning disable 0169, 0108
	[SerializeField]
	protected Vector3 m_cameraPosition;

	[SerializeField]
	protected UITopBar m_topBar;
    
	[SerializeField]
	private GameObject m_devButton;

    [SerializeField]
    private GameObject m_hud;

    [SerializeField]
    private Animation m_hudAnim;

    [SerializeField]
    private string m_hudAnimShow;
    [SerializeField]
    private string m_hudAnimHide;

    [SerializeField]
    protected GameObject m_mapLevelsParent;

	[SerializeField]
	protected GameObject m_world;
#pragma warning restore 0169, 0108

	protected MapLevel[] m_mapLevels;
    private bool m_isHideHUD;
    private bool m_isShowHUD;
    /// <summary>
    /// Static so that IsHUDShown can report it; true from a finished show until a finished hide.
    /// </summary>
    private static bool s_isWorldHUDShown;

    /// <summary>
    /// OnEnable sets this from the camera of the last enabled map; SetMapInputEnabled does nothing
    /// while it is null.
    /// </summary>
    private static CameraMovement s_cameraMovement;
    
    // UI EVENTS //////////////////////////

	public override void Awake()
	{
		base.Awake();

        // Gathered once in Awake; every OnEnable loops over this array.
        m_mapLevels = m_mapLevelsParent.GetComponentsInChildren<MapLevel>();
    }

	public override void OnEnable()
    {
        base.OnEnable();

        // RESET SHOWN STATUS
        m_hud.SetActive(false);
        m_isHideHUD = false;
        m_isShowHUD = false;
        // All show state is cleared, so a re-enabled map stays hidden until a message shows it.
        s_isWorldHUDShown = false;
        
        for (int i = 0; i < m_mapLevels.Length; ++i)
        {
            // ENABLE FOG OF WAR
            m_mapLevels[i].SetFOWActive(true);

            // SET WORLD MAP
            m_mapLevels[i].SetWorldMap(this);
        }
        
        GameData gameData = GameData.GetInstance();
        if (gameData == null)
        {
            return;
        }

        // SET CAMERA POSITION
        m_camera.transform.position = m_cameraPosition;

        s_cameraMovement = m_camera.GetComponent<CameraMovement>();
        // Map input stays off until the HUD show animation finishes in Update.
        SetMapInputEnabled(false);

        if (RENNOTIA.Debugging.Debug.IsDebugBuild() && !RENNOTIA.Debugging.Debug.IsScreenshotMode())
        {
            m_devButton.SetActive(true);
        }
        else
        {
            m_devButton.SetActive(false);
        }

        if (m_topBar != null && m_topBar.gameObject.activeInHierarchy)
        {
            m_topBar.SetInteractable(true);
        }

        // Fog of war and the world-map link are set before the GameData check, but level states
        // are updated only after it.
        for (int i = 0; i < m_mapLevels.Length; ++i)
        {
            m_mapLevels[i].UpdateState();
        }

        MessageDispatcher.AddListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.AddListener("OnInterventionEnded", OnInterventionEnded, true);
        MessageDispatcher.AddListener("OnExitMenu", OnExitMenu, true);

        // Fog of war is recomputed last, after each level has updated its state.
        SGFOWManager.Instance.UpdateFOW();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        MessageDispatcher.RemoveListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.RemoveListener("OnInterventionEnded", OnInterventionEnded, true);
        MessageDispatcher.RemoveListener("OnExitMenu", OnExitMenu, true);
    }

    private void Update()
    {
        if (m_isHideHUD && !m_hudAnim.isPlaying)
        {
            m_hud.SetActive(false);
            SetMapInputEnabled(false);

            // The camera position is saved before the main menu opens, so a subclass's next
            // OnEnable can restore it.
            GameData.GetInstance().LevelData.SetCameraPosition(m_camera.transform.position);

            ShowMainMenu();

            s_isWorldHUDShown = false;
            m_isHideHUD = false;
        }

        if (m_isShowHUD && !m_hudAnim.isPlaying)
        {
            SetMapInputEnabled(true);

            CheckForInterventions();

            // The top bar is registered only once the show has finished.
            UIScreen.SetTopBar(m_topBar);

            s_isWorldHUDShown = true;

            m_isShowHUD = false;
        }
    }

	public void UpdateCameraPosition()
    {
        GameData.GetInstance().LevelData.SetCameraPosition(m_camera.transform.position);
    }

    /// <summary>
    /// The main menu opens later, from Update, once the hide animation has stopped.
    /// </summary>
    public void GoToMainMenu()
    {
        HideHUD();
    }

    public void GoToDevMenu()
    {
        // Input is off while the dev menu is up; OnReturnToWorld turns it back on and re-checks
        // interventions when the popup returns.
        SetMapInputEnabled(false);
        GameSceneManager.GetInstance().ShowPopup("UIScreen_DevMenu", null, null, OnReturnToWorld);
    }

    public void OpenSettings()
    {
        GameSceneManager.GetInstance().ShowPopup("Popup_Settings", null, null, OnReturnToWorld);
    }

    public void ShowHUD()
    {
        m_hud.SetActive(true);

        m_hudAnim.Play(m_hudAnimShow);

        m_isShowHUD = true;
    }

    public void HideHUD()
    {
        m_hudAnim.Play(m_hudAnimHide);

        m_isHideHUD = true;
        m_isShowHUD = false;
    }

    public void SetWorldVisible(bool isVisible)
    {
        m_world.SetActive(isVisible);
    }

    public static void CheckForInterventions()
    {
        GameData gameData = GameData.GetInstance();

        // add premium pack if not yet added
        if (gameData.HasPremiumKey && !gameData.HasReceivedPremiumKeyReward)
        {
            // With a premium key and no reward yet, a player at level 1 or lower only gets the
            // flag set. A higher-level player gets the currency and a popup, and the check stops
            // here. The popup's button calls UpdateCurrency, which runs this method again, now
            // with the flag set.
            if (gameData.GetPlayerData().GetLevel() <= 1)
            {
                gameData.HasReceivedPremiumKeyReward = true;
            }
            else
            {
                DisplayPurchaseConfirmation();
                return;
            }
        }

        InterventionManager interventionManager = InterventionManager.GetInstance();
        // True means an intervention started, so map input is turned off. Otherwise the first
        // available follow-up runs, in this order: the S1F1 entry tutorial, the S1F1_2 entry
        // tutorial, any pending tutorial, then the game-completed popup.
        if (!interventionManager.CheckForInterventions())
        {
            GameDataLevel levelData = gameData.LevelData;
            GameDataPlayer playerData = gameData.GetPlayerData();

            TutorialManager tutorialManager = TutorialManager.GetInstance();
            if (!levelData.IsLevelCompleted("S1F1"))
            {                
                TutorialSequence sequence = tutorialManager.GetTutorialSequence("tutorial1_forest1_enter_village1");
                // The sequence is reset before it starts, so the tutorial runs from its first step
                // each time while S1F1 is not completed.
                sequence.Reset();

                tutorialManager.StartTutorial("tutorial1_forest1_enter_village1");
            }
            else if (!levelData.IsLevelCompleted("S1F1_2"))
            {
                TutorialSequence sequence = tutorialManager.GetTutorialSequence("tutorial3_forest1_2_enter_village");
                sequence.Reset();

                tutorialManager.StartTutorial("tutorial3_forest1_2_enter_village");
            }
            else if (tutorialManager.CheckForTutorials())
            {
                SetMapInputEnabled(false);
            }
            else if (!playerData.IsGameCompleted && levelData.IsLevelCompleted("S6I11"))
            {
                Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_TITLE");
                Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_MESSAGE");
                Popup_Base.SingleButton = true;

                GameSceneManager gameSceneManager = GameSceneManager.GetInstance();
                gameSceneManager.ShowPopup("Popup_Simple", null, null, null);

                // Setting IsGameCompleted keeps this popup from showing again.
                playerData.IsGameCompleted = true;
            }
        }
        else
        {
            SetMapInputEnabled(false);
        }
    }

    public static void SetMapInputEnabled(bool isEnabled)
    {
        GameData gameData = GameData.GetInstance();

        // Nothing happens before OnEnable has cached a CameraMovement, or without GameData.
        if (s_cameraMovement == null || gameData == null)
        {
            return;
        }

        // cancel when there is no valid save-game loaded (example: intro while loading)
        if (gameData.GetCurrentProfile() == null)
        {
            // With no loaded profile, input is forced off whatever isEnabled asks.
            s_cameraMovement.SetEnabled(false);
            return;
        }

        if (isEnabled)
        {
            GameDataLevel levelData = GameData.GetInstance().LevelData;
            InterventionManager interventionManager = InterventionManager.GetInstance();
            TutorialManager tutorialManager = TutorialManager.GetInstance();

            // Enabling goes through only if none of the checks below clears this flag: S1F2
            // unlocked, forest1_dialog9_seq done or interventions off, no main menu or shop open,
            // and no enabled intervention or tutorial active. If any check fails, SetEnabled is
            // never called, so input keeps its previous state.
            bool interact = true;

            // FORBIDDEN CAVE
            if (levelData != null && !levelData.IsLevelUnlocked("S1F2", 1))
            {
                interact = false;
            }
            // FIGHT INTERVENTION
            else if (interventionManager != null && !interventionManager.IsInterventionCompleted("forest1_dialog9_seq") && interventionManager.IsEnabled)
            {
                interact = false;
            }

            // SHOPS
            GameSceneManager sceneManager = GameSceneManager.GetInstance();
            if (sceneManager != null)
            {
                if (sceneManager.IsMainMenuActive() || sceneManager.IsPopUpActive("UIScreen_ShopSkills") || sceneManager.IsPopUpActive("UIScreen_ShopWeapons"))                
                {
                    interact = false;
                }
            }

            // GENERAL INTERVENTION / TUTORIAL
            if ((interventionManager != null && interventionManager.IsIntereventionActive() && interventionManager.IsEnabled) || (tutorialManager != null && tutorialManager.IsTutorialActive() && tutorialManager.IsEnabled))
            {
                interact = false;
            }

            if (interact)
            {
                s_cameraMovement.SetEnabled(true);
            }
        }
        else
        {
            s_cameraMovement.SetEnabled(false);
        }
    }

    private static void DisplayPurchaseConfirmation()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        int softCurrency = 0;
        int hardCurrency = 0;
        // Both amounts come from Popup_PremiumKey. The currency is added and the game saved before
        // the popup opens, so the reward is kept even if the popup is never confirmed.
        Popup_PremiumKey.GetPremiumKeyCurrency(out softCurrency, out hardCurrency);

        playerData.AddCurrency(ECurrencyType.SoftCurrency, softCurrency);
        playerData.AddCurrency(ECurrencyType.HardCurrency, hardCurrency);

        gameData.HasReceivedPremiumKeyReward = true;
        gameData.SaveGame();

        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_TITLE");
        Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_MESSAGE");
        Popup_Base.SingleButton = true;
        // Confirming the popup updates the top bar and re-runs CheckForInterventions, which then
        // passes the premium step because the flag is set.
        Popup_Base.OnClickPositive = UpdateCurrency;

        GameSceneManager gameSceneManager = GameSceneManager.GetInstance();
        gameSceneManager.ShowPopup("Popup_Simple", null, null, null);
    }

    private static void UpdateCurrency()
    {
        int softCurrency = 0;
        int hardCurrency = 0;
        Popup_PremiumKey.GetPremiumKeyCurrency(out softCurrency, out hardCurrency);

        UITopBar topBar = UIScreen.GetTopBar();
        // The top bar only shows the new amounts here, after confirmation, though the currency was
        // added in DisplayPurchaseConfirmation.
        topBar.UpdateCurrency(ECurrencyType.SoftCurrency, softCurrency, 0.5f);
        topBar.UpdateCurrency(ECurrencyType.HardCurrency, hardCurrency, 0.5f);

        CheckForInterventions();
    }
	
    // EndUI EVENTS ///////////////////////

    ///////////////////////////////////////
    // PRIVATE API

    private void ShowMainMenu()
    { 
        SGSceneManager sceneManager = SGSceneManager.GetInstance();
        sceneManager.ShowMenu();
    }

    private void OnInterventionEnded(IMessage rMessage)
    {
        GameData gameData = GameData.GetInstance();
        GameDataLevel levelData = gameData.LevelData;
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        // Input is turned back on first, subject to SetMapInputEnabled's checks, and turned off
        // again if CheckForTutorials starts one.
        SetMapInputEnabled(true);

        if (!levelData.IsLevelCompleted("S1F1"))
        {
            // start first tutorial seq
            TutorialSequence sequence = tutorialManager.GetTutorialSequence("tutorial1_forest1_enter_village1");
            sequence.Reset();

            tutorialManager.StartTutorial("tutorial1_forest1_enter_village1");
        }
        else if (!levelData.IsLevelCompleted("S1F1_2"))
        {
            // start second tutorial seq
            TutorialSequence sequence = tutorialManager.GetTutorialSequence("tutorial3_forest1_2_enter_village");
            sequence.Reset();

            tutorialManager.StartTutorial("tutorial3_forest1_2_enter_village");
        }
        else if (!playerData.IsGameCompleted && levelData.IsLevelCompleted("S6I11"))
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_TITLE");
            Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_MESSAGE");
            Popup_Base.SingleButton = true;

            GameSceneManager gameSceneManager = GameSceneManager.GetInstance();
            gameSceneManager.ShowPopup("Popup_Simple", null, null, null);

            playerData.IsGameCompleted = true;
        }
        else if (TutorialManager.GetInstance().CheckForTutorials())
        {
            SetMapInputEnabled(false);
        }
    }

	/// <summary>
	/// Called when the dev menu or settings popup returns: the top bar is refreshed and registered
	/// again, input is restored and interventions are checked.
	/// </summary>
	private void OnReturnToWorld(SSController ctrl = null)
    {
        // UPDATE CURRENCY
        m_topBar.UpdateCurrency();
        m_topBar.UpdateExperience();

        SetMapInputEnabled(true);

        UIScreen.SetTopBar(m_topBar);

        CheckForInterventions();
    }

    private void OnExitMenu(IMessage rMessage)
    {
        ShowHUD();
    }

    private void OnLoadingScreenFinished(IMessage message)
    {
        // Map music starts at full playlist volume on every load.
        MasterAudio.OnlyPlaylistController.PlaylistVolume = 1.0f;
        MasterAudio.StartPlaylist("MapMusic");

        if (!GameSceneManager.GetInstance().IsMainMenuActive())
        {
            bool showHUD = true;
            // If present, the message data is a bool that can suppress the HUD; with no data the
            // HUD is shown. Nothing is shown while the main menu is active.
            if (message.Data != null)
            {
                showHUD = (bool)message.Data;
            }

            if (showHUD)
            {
                ShowHUD();
            }
        }
    }

    public static bool IsHUDShown()
    {
        return s_isWorldHUDShown;
    }
}
