/*
 * Runs tutorial sequences, holding at most one current sequence and its current step. It shows
 * each step only once that step's screen or pop-up is open. CheckForTutorials and StartTutorial do
 * nothing until Initialise has loaded the active list from saved tutorial data. CheckForTutorials
 * picks the first eligible sequence that is not game-triggered, while StartTutorial handles
 * game-triggered ones. BaseTutorial components call FinishCurrentTutorial to advance. When the
 * last step ends, the sequence is updated in save data and the game is saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TutorialManager : MonoBehaviour
{
    private static TutorialManager s_instance;

    /// <summary>
    /// List order matters, because CheckForTutorials starts the first eligible sequence it finds.
    /// </summary>
    private List<TutorialSequence> m_activeTutorials;

    /// <summary>
    /// Both are null when no tutorial is running, and they are set and cleared together.
    /// </summary>
    private TutorialSequence m_currentSequence;
    private TutorialDef m_currentTutorialEntry;

    private bool m_isEnabled = true;

    //------------
    // MONOBEHAVIOUR
    //------------

    // --------------------------------------------
    // Awake
    // --------------------------------------------
    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // --------------------------------------------
    // Initialise
    // --------------------------------------------
    public void Initialise()
    {
        m_activeTutorials = GameData.GetInstance().TutorialsData.GetActiveTutorials();
        m_currentSequence = null;
        m_currentTutorialEntry = null;
    }

    // --------------------------------------------
    // CheckForTutorials
    // UIActions interface
    // --------------------------------------------
    public bool CheckForTutorials()
    {
        SGSceneManager sceneManager = SGSceneManager.GetInstance();

        if (m_activeTutorials == null || !m_isEnabled)
        {
            return false;
        }

        // While a step is current, no other sequence is picked. The current step is only started
        // again if its screen or pop-up is open, and this path returns false.
        if (m_currentTutorialEntry != null)
        {
            string screen = m_currentTutorialEntry.GetScreenID();

            if (sceneManager.IsScreenActive(screen) || sceneManager.IsPopUpActive(screen))
            {
                // The step is started directly, without the waiting coroutine, because the screen
                // check has just been done.
                SetTutoriaEntryGameObjectActive(m_currentTutorialEntry.GetTutorialID(), true);
            }
        }
        else
        {
            for (int i = 0; i < m_activeTutorials.Count; i++)
            {
                TutorialSequence tutorial = m_activeTutorials[i];

                // Game-triggered sequences are left for StartTutorial to start.
                if (tutorial.IsUnlockByGame() || !CheckTutorialRequirements(tutorial))
                {
                    continue;
                }

                m_currentSequence = tutorial;
                m_currentTutorialEntry = tutorial.GetCurrentTutorial();

                SetTutorialEntryActive(m_currentTutorialEntry, true);

                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// starts the specified tutorial
    /// only called by game code
    /// </summary>
    /// <param name="tutorialID"></param>
    public void StartTutorial(string tutorialID)
    {
        if (m_activeTutorials == null || m_currentTutorialEntry != null || !m_isEnabled)
        {
            return;
        }

        // An unknown ID gives null, which CheckTutorialRequirements rejects, so nothing starts.
        TutorialSequence tutorial = GetTutorialSequence(tutorialID);

        if (CheckTutorialRequirements(tutorial))
        {
            m_currentSequence = tutorial;
            m_currentTutorialEntry = tutorial.GetCurrentTutorial();

            SetTutorialEntryActive(m_currentTutorialEntry, true);
        }
    }

    /// <summary>
    /// finished the current tutorial
    /// </summary>
    /// <param name="tutorialID">null: don't check for tut id, used for UI based tutorials</param>
    public void FinishCurrentTutorial (string tutorialID = null)
    {
        if (m_currentSequence == null)
        {
            return;
        }

        // A non-null ID that differs from the current step's ID is ignored, so only the tutorial
        // object of the current step can advance the sequence.
        if (tutorialID != null && m_currentTutorialEntry != null && m_currentTutorialEntry.GetTutorialID() != tutorialID)
        {
            return;
        }

        m_currentSequence.SetNextIntervention();

        TutorialDef nextIntervention = m_currentSequence.GetCurrentTutorial();

        // For a sequence of three steps, finishing the first or second step starts the next one.
        // Finishing the third moves the index to 3, GetCurrentTutorial returns null, and the
        // sequence is closed here.
        if (nextIntervention != null)
        {
            m_currentTutorialEntry = nextIntervention;
            SetTutorialEntryActive(nextIntervention, true);
        }
        else
        {
            GameData gameData = GameData.GetInstance();

            GameDataTutorials gameDataTutorials = gameData.TutorialsData;

            // Records the sequence in tutorial save data with false, which SaveGame below
            // persists. A sequence that is not once-only stays in the list but is now ended, so
            // CheckTutorialRequirements rejects it while it stays ended.
            gameDataTutorials.SetTutorialUnlocked(m_currentSequence, false);

            if (m_currentSequence.IsOnceOnly())
            {
                m_activeTutorials.Remove(m_currentSequence);
            }

            m_currentSequence = null;
            m_currentTutorialEntry = null;

            gameData.SaveGame();
        }
    }

    /// <summary>
    /// Called from UITutorialDialog
    /// </summary>
    public bool IsTutorialActive(string tutorialID)
    {
        return m_currentTutorialEntry != null && m_currentTutorialEntry.GetTutorialID() == tutorialID;
    }

    public void SetTutorialCompleted(string tutorialID)
    {
        // Unlike FinishCurrentTutorial, this removes the sequence even when it is not once-only,
        // and it works on any listed sequence, whether current or not.
        TutorialSequence tutorial = GetTutorialSequence(tutorialID);

        if (tutorial == null)
        {
            return;
        }

        GameData gameData = GameData.GetInstance();

        GameDataTutorials gameDataTutorials = gameData.TutorialsData;

        gameDataTutorials.SetTutorialUnlocked(tutorial, false);

        m_activeTutorials.Remove(tutorial);

        if (m_currentSequence == tutorial)
        {
            m_currentSequence = null;
            m_currentTutorialEntry = null;
        }

        gameData.SaveGame();
    }

    /// <summary>
    /// Tuorial finished for tutorialID from all logic and visual perspective?
    /// </summary>
    public bool IsTutorialCompleted(string tutorialID)
    {
        // A null or empty ID counts as not completed. An ID missing from the list counts as
        // completed, which covers once-only sequences removed when they ended.
        if (string.IsNullOrEmpty(tutorialID))
        {
            return false;
        }

        TutorialSequence tut = GetTutorialSequence(tutorialID);

        return tut == null || tut.IsEnded() == true;
    }

    public TutorialSequence GetTutorialSequence(string tutorialID )
    {
        if (m_activeTutorials == null)
        {
            return null;
        }

        for (int i = 0; i < m_activeTutorials.Count; i++)
        {
            if (m_activeTutorials[i].GetID() == tutorialID)
            {
                return m_activeTutorials[i];
            }
        }

        return null;
    }

    public bool IsTutorialActive()
    {
        return m_currentTutorialEntry != null;
    }

    private void SetTutorialEntryActive(TutorialDef tutorial, bool isActive)
    {
        if (isActive)
        {
            // Activation runs in a coroutine because the step's screen may not be open yet.
            StartCoroutine(SetTutorialEntryActiveCoroutine(tutorial));
        }
        else
        {
            SetTutoriaEntryGameObjectActive(tutorial.GetTutorialID(), isActive);
        }
    }

    private IEnumerator SetTutorialEntryActiveCoroutine(TutorialDef tutorial)
    {
        string screenID = tutorial.GetScreenID();

        UIActions actions = UIActions.GetInstance();

        // This reads as (!screen && !popUp) || loading. It polls every 0.05 s while neither a
        // screen nor a pop-up with that ID is open, and also while a loading screen is showing.
        while (!actions.IsScreenActive(screenID) && !actions.IsPopUpActive(screenID) || actions.IsLoadingScreenActive())
        {
            yield return new WaitForSeconds(0.05f) ;
        }

        SetTutoriaEntryGameObjectActive(tutorial.GetTutorialID(), true );
    }

    private void SetTutoriaEntryGameObjectActive(string tutorialID, bool isActive)
    {
        // GameObject.Find matches by name and finds only active objects. The step's object must
        // therefore be active in the scene and named after the tutorial ID.
        GameObject uiTutorial = GameObject.Find(tutorialID);

        if (uiTutorial != null)
        {
            BaseTutorial tutorial = uiTutorial.GetComponent<BaseTutorial>();

            if (tutorial != null)
            {
                tutorial.StartTutorial();
            }
        }
    }

    private bool CheckTutorialRequirements(TutorialSequence tutorialSequence)
    {
        if (tutorialSequence == null || !m_isEnabled)
        {
            return false;
        }

        // These checks run in order: unlock flag, ended flag, required mission, main menu, and
        // then the screen or pop-up.
        if (!tutorialSequence.IsUnlocked())
        {
            return false;
        }
        
        if (tutorialSequence.IsEnded())
        {
            return false;
        }

        if (!tutorialSequence.IsUnlockedAt())
        {
            return false;
        }

        SGSceneManager sceneManager = SGSceneManager.GetInstance();

        if (sceneManager.IsMainMenuActive())
        {
            return false;
        }

        // Check that we are within the right screen OR pop up
        if (!sceneManager.IsScreenActive(tutorialSequence.GetScreenID()))
        {
            // The sequence's screen ID comes from its first step. When that screen is not the open
            // one, it must be the open pop-up instead.
            if (!sceneManager.IsPopUpActive(tutorialSequence.GetScreenID()))
            {
                return false;
            }
        }
        else
        {
            // On its own screen, the tutorial waits while any pop-up is open.
            if (sceneManager.IsAnyPopUpActive())
            {
                return false;
            }
        }

        return true;
    }

    //------------
    // GETTERS / SETTERS
    //------------

    public bool IsEnabled
    {
        // Turning this off blocks new starts in CheckForTutorials, StartTutorial and the
        // requirement check. A step that is already running can still be finished.
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }

    // --------------------------------------------
    // GetInstance
    // --------------------------------------------
    public static TutorialManager GetInstance()
    {
        return s_instance;
    }
}
