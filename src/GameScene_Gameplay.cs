/*
 * Runs the gameplay scene's HUD and tutorial flow around a GameManager and a Player. OnSet hands
 * the level to the game and resets the HUD state, the loading-screen message shows the HUD, and
 * the game-results message hides it. Showing and hiding are animated, and Update finishes each one
 * only after the animation stops, then checks interventions or cancels an active one. While the
 * game runs, Update lowers the wave slider as enemies spawn and may start the mana dialog, with
 * its tutorial after it. Intervention-end messages turn the pause button back on and start the
 * first-spell tutorial.
 */
using UnityEngine;
using com.ootii.Messages;

public class GameScene_Gameplay : SGScene
{
	[SerializeField]
	private Camera m_camera;

    [Header("Gameplay")]
    [SerializeField]
    private Player m_player;

    [SerializeField]
    private GameManager m_game;

    [Header("HUD")]
    [SerializeField]
    private Animation m_hudAnim;

    [SerializeField]
    private string m_hudAnimShow;
    [SerializeField]
    private string m_hudAnimHide;

    [SerializeField]
    private GameObject m_hud;

    [SerializeField]
    private UISpellSlot[] m_spellSlot;

    [SerializeField]
    private UISlider m_waveProgressClassic;

    [SerializeField]
    private UISlider m_waveProgressTPS;

    [SerializeField]
    private UITutorial m_firstSpellTutorial;

    [SerializeField]
    private UITutorial m_manaTutorial;

    [SerializeField]
    private UIButton m_pauseButton;

    private AudioListener m_audioListener;

    /// <summary>
    /// ShowHUD and HideHUD set these flags and Update clears them once the HUD animation has
    /// stopped, so each call's follow-up work runs one time.
    /// </summary>
    private bool m_isHideHUD;
    private bool m_isShowHUD;
    /// <summary>
    /// Initialise arms this while the mana tutorial is not completed, and Update clears it when it
    /// starts the dialog, so the dialog starts at most once per level entry.
    /// </summary>
    private bool m_canShowManaTutorial;

    private int m_enemiesToKillTotal;

    /// <summary>
    /// Lowest progress shown so far, from 1 (nothing spawned) down to 0; UpdateWaveProgress only
    /// starts a tween when a new value is lower than this.
    /// </summary>
    private float m_progressValue;
    private float m_waveSpawnTime;

    /// <summary>
    /// The slider that wave progress writes to; OnEnable points it at the classic slider.
    /// </summary>
    private UISlider m_currentWaveProgressSlider;

    // UI EVENTS //////////////////////////

    public override void OnEnable()
    {
        base.OnEnable();

        GameData data = GameData.GetInstance();
        // Without GameData the method returns before the listener is fetched and the messages are
        // registered, so m_audioListener stays null for OnShow and OnHide.
        if (data == null)
        {
            return;
        }

        m_currentWaveProgressSlider = m_waveProgressClassic;

        m_audioListener = m_camera.GetComponent<AudioListener>();

        MessageDispatcher.AddListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.AddListener("OnShowGameResults", OnShowGameResults, true);
        MessageDispatcher.AddListener("OnInterventionEnded", OnInterventionEnded, true);

	    // The HUD starts hidden and OnLoadingScreenFinished shows it.
	    m_hud.SetActive(false);
    }

    public override void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.RemoveListener("OnShowGameResults", OnShowGameResults, true);
        MessageDispatcher.RemoveListener("OnInterventionEnded", OnInterventionEnded, true);

        // Disabling the scene cancels any running intervention, so none stays active after
        // gameplay.
        InterventionManager interventionManager = InterventionManager.GetInstance();
        if (interventionManager.IsIntereventionActive())
        {
            interventionManager.CancelActiveIntervention();
        }

        base.OnDisable();
    }

    public override void OnSet(object data)
    {
        base.OnSet(data);

        // With no save loaded, no level is entered and Initialise is skipped.
        if (!GameData.GetInstance().IsGameSaveLoaded())
        {
            return;
        }

        LevelDef levelDef = data as LevelDef;

        InterventionManager interventionManager = InterventionManager.GetInstance();
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // On S1F1 the pause button stays off until forest1_dialog2_seq is completed, but only
        // while interventions are enabled; OnInterventionEnded turns it back on.
        if (!interventionManager.IsInterventionCompleted("forest1_dialog2_seq") && levelDef.GetID() == "S1F1" && interventionManager.IsEnabled)
        {
            m_pauseButton.enabled = false;
        }
        else
        {
            m_pauseButton.enabled = true;
        }

        // A tutorial whose lead-in dialog was already completed is marked completed here.
        // OnInterventionEnded then no longer starts it, and for the mana tutorial Initialise does
        // not arm m_canShowManaTutorial.
        if (interventionManager.IsInterventionCompleted("forest2_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial10_forest2_cast_first_spell"))
        {
            tutorialManager.SetTutorialCompleted("tutorial10_forest2_cast_first_spell");
        }

        if (interventionManager.IsInterventionCompleted("forest4_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial13_forest4_refill_mana"))
        {
            tutorialManager.SetTutorialCompleted("tutorial13_forest4_refill_mana");
        }

        // SET LEVEL
        m_game.OnEnter(levelDef);

        // Must run after m_game.OnEnter, because it reads this level's enemy count and wave spawn
        // time from the game.
        Initialise();
    }

    public override void OnShow()
    {
        base.OnShow();

        if (m_audioListener != null)
        {
            m_audioListener.enabled = true;
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        if (m_audioListener != null)
        {
            m_audioListener.enabled = false;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity passes true when the application is paused; the pause menu only opens while the
        // game is running and no other popup is up.
        if (pauseStatus && !UIActions.GetInstance().IsAnyPopUpActive() && m_game.IsGameRunning())
        {
            PauseGame();
        }
    }

	private void Update()
    {
        // Hiding finishes only after the hide animation stops: the HUD object is turned off and
        // any active intervention is cancelled.
        if (m_isHideHUD && !m_hudAnim.isPlaying)
        {
            m_hud.SetActive(false);

            // CANCEL INTERVENTION
            InterventionManager interventionManager = InterventionManager.GetInstance();
            if (interventionManager.IsIntereventionActive())
            {
                interventionManager.CancelActiveIntervention();
            }

            m_isHideHUD = false;
        }

        // After the show animation stops, pending interventions are checked, and tutorials if no
        // intervention started.
        if (m_isShowHUD && !m_hudAnim.isPlaying)
        {
            CheckForInterventions();

            m_isShowHUD = false;
        }

        if (m_game != null && m_game.IsGameRunning())
        {
            UpdateWaveProgress();

            // StartManaTutorial is registered as the forest4 dialog's end callback, so the mana
            // tutorial follows the dialog; the flag is then cleared so this runs only once.
            if (CanShowManaTutorial())
            {
                InterventionManager interventionManager = InterventionManager.GetInstance();
                interventionManager.StartDialog("forest4_dialog1_seq");
                interventionManager.AddOnInterventionEnd(StartManaTutorial);
                m_canShowManaTutorial = false;
            }
        }
	}

    public void PauseGame()
    {
        GameSceneManager sceneManager = GameSceneManager.GetInstance();
        // The pause popup opens first, receiving the selected level definition, and then the game
        // pauses.
        sceneManager.ShowPopup("Popup_PauseMenu", m_game.GetSelectedLevelDef(), null, null);

        m_game.PauseGame(null);
    }

    public void OnSpellSlotTouched(UISpellSlot spellSlot)
    {
        // A touch is ignored while the slot is cooling down or the player's mana is below the
        // spell's cost, e.g. 8 mana against a cost of 10.
        if (spellSlot.IsCooldown() || m_player.CurrentMana < spellSlot.SpellDef.ManaCost)
        {
            return;
        }

        // Shooting is turned off and a spell marker is spawned from the pool at the origin, then
        // given this slot.
        m_player.SetShootingEnabled(false);

        Transform spellMarker = PoolBoss.SpawnInPool(spellSlot.SpellDef.SpellMarker.transform, new Vector3(0, 0, 0), Quaternion.identity);
        SpellMarker marker = spellMarker.GetComponent<SpellMarker>();
        marker.SpellSlot = spellSlot;

        // Touching any usable slot finishes the first-spell tutorial.
        m_firstSpellTutorial.FinishTutorial();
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
        // Clearing the show flag stops a pending show from running its intervention check after
        // hiding has begun.
        m_isShowHUD = false;
    }

    // EndUI EVENTS ///////////////////////

    ///////////////////////////////////////
    // PRIVATE API

    private void Initialise()
    {
        GameData data = GameData.GetInstance();
        if (!data.IsGameSaveLoaded())
        {
            return;
        }

        GameDataPlayer playerData = data.GetPlayerData();

        // Each slot takes the spell equipped at its index, and slots with no spell there are
        // hidden, so the array length sets how many slots are checked.
        for (int i = 0; i < m_spellSlot.Length; ++i)
        {
            SkillDef spell = playerData.GetEquippedSpell(i);

            if (spell != null)
            {
                m_spellSlot[i].gameObject.SetActive(true);
                m_spellSlot[i].SetSpell(playerData.GetEquippedSpell(i));                
            }
            else
            {
                m_spellSlot[i].gameObject.SetActive(false);
            }
        }

        // Progress starts full at 1, and any tween left from a previous level is cancelled so it
        // cannot overwrite the reset value.
        m_enemiesToKillTotal = m_game.GetNumberEnemiesToKill();
        m_waveSpawnTime = m_game.GetWaveSpawnTime();
        m_currentWaveProgressSlider.value = 1;
        m_progressValue = 1;

        LeanTween.cancel(m_currentWaveProgressSlider.gameObject);

        TutorialManager tutorialManager = TutorialManager.GetInstance();
        m_canShowManaTutorial = !tutorialManager.IsTutorialCompleted("tutorial13_forest4_refill_mana");
    }

    private void UpdateWaveProgress()
    {
        int numberSpawnedEnemies = m_game.GetNumberSpawnedEnemies();

        // Share of the wave still to spawn: with 20 enemies to kill and 5 spawned, 5/20 = 0.25 and
        // |0.25 - 1| = 0.75.
        float progressValue = (float)numberSpawnedEnemies / (float)m_enemiesToKillTotal;

        progressValue = Mathf.Abs(progressValue - 1);

        // Only a drop starts a tween. It replaces any running one and moves from the slider's
        // current value to the new value over the wave spawn time.
        if (progressValue < m_progressValue)
        {
            m_progressValue = progressValue;

            LeanTween.cancel(m_currentWaveProgressSlider.gameObject);

            LeanTween.value(m_currentWaveProgressSlider.gameObject, m_currentWaveProgressSlider.value, m_progressValue, m_waveSpawnTime).setOnUpdate(
                (float val) =>
                {
                    m_currentWaveProgressSlider.value = val;
                }
            );
        }
    }

    private void StartManaTutorial()
    {
        TutorialManager.GetInstance().StartTutorial("tutorial13_forest4_refill_mana");

        InterventionManager interventionManager = InterventionManager.GetInstance();
        // The callback removes itself, so it fires only at the first dialog end after it was
        // added.
        interventionManager.RemoveOnInterventionEnd(StartManaTutorial);
    }

    private void CheckForInterventions()
    {
        InterventionManager interventionManager = InterventionManager.GetInstance();
        // Tutorials are checked only when no intervention was started.
        if (!interventionManager.CheckForInterventions())
        {
            TutorialManager tutorialManager = TutorialManager.GetInstance();
            tutorialManager.CheckForTutorials();
        }
    }

    /// <summary>
    /// True only if all of these hold: the flag is armed, no intervention is active, S1F7A or S1F7B
    /// has its first dialog done, mana is at most 10, at least 10 kills remain, health is at least
    /// 15, and there is enough hard currency for a refill.
    /// </summary>
    private bool CanShowManaTutorial()
    {
        if (!m_canShowManaTutorial)
        {
            return false;
        }

        InterventionManager interventionManager = InterventionManager.GetInstance();
        if (interventionManager.IsIntereventionActive())
        {
            return false;
        }

        string levelID = m_game.GetSelectedLevelDef().GetID();
        if (levelID == "S1F7A")
        {
            if (!interventionManager.IsInterventionCompleted("forest7a_dialog1_seq"))
            {
                return false;
            }
        }
        else if (levelID == "S1F7B")
        {
            if (!interventionManager.IsInterventionCompleted("forest7b_dialog1_seq"))
            {
                return false;
            }
        }

        if (m_player.CurrentMana > 10)
        {
            return false;
        }

        // With 50 to kill, 40 kills passes (40 > 40 is false) but 41 kills returns false.
        if (m_game.GetNumberKilledEnemies() > (m_game.GetNumberEnemiesToKill() - 10))
        {
            return false;
        }

        if (m_player.CurrentHealth < 15)
        {
            return false;
        }

        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        if (playerData.GetCurrency(ECurrencyType.HardCurrency) < m_player.GetManaRefillCost())
        {
            return false;
        }

        return true;
    }

    private void OnLoadingScreenFinished(IMessage rMessage)
    {
        ShowHUD();

        // The HUD show animation starts before the game is told it has started.
        m_game.OnGameStarted();
    }

    private void OnShowGameResults(IMessage rMessage)
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // The first-spell tutorial is checked first, so at most one of the two tutorials is
        // finished.
        if (tutorialManager.IsTutorialActive(m_firstSpellTutorial.name))
        {
            m_firstSpellTutorial.FinishTutorial();
        }
        else if (tutorialManager.IsTutorialActive(m_manaTutorial.name))
        {
            m_manaTutorial.FinishTutorial();
        }

        HideHUD();
    }

    private void OnInterventionEnded(IMessage rMessage)
    {
        InterventionManager interventionManager = InterventionManager.GetInstance();
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        LevelDef levelDef = m_game.GetSelectedLevelDef();

        if (levelDef == null)
        {
            return;
        }

        bool canStarTutorial = true;
        string levelID = levelDef.GetID();
        // On S1F7A and S1F7B, the general tutorial check waits until forest4_dialog1_seq is
        // completed.
        if (levelID == "S1F7A" || levelID == "S1F7B")
        {
            if (!interventionManager.IsInterventionCompleted("forest4_dialog1_seq"))
            {
                canStarTutorial = false;
            }
        }

        if (interventionManager.IsInterventionCompleted("forest1_dialog2_seq"))
        {
            m_pauseButton.enabled = true;
        }

        // Starting the first-spell tutorial here also skips the general tutorial check for this
        // message.
        if (interventionManager.IsInterventionCompleted("forest2_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial10_forest2_cast_first_spell"))
        {
            tutorialManager.StartTutorial("tutorial10_forest2_cast_first_spell");
            canStarTutorial = false;
        }

        if (canStarTutorial)
        {
            tutorialManager.CheckForTutorials();
        }
    }
}
