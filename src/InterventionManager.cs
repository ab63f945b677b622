/*
 * Runs in-game interventions. It loads the active sequences from the game data, picks one whose
 * conditions hold on the current screen, and shows its current intervention as a dialog once the
 * loading screen has closed and a per-intervention delay has passed. m_currentSequence marks the
 * sequence being shown. When its dialog closes, OnInterventionEnd locks that sequence in the saved
 * data, drops it from the list, saves, and notifies listeners through a message and a delegate.
 * Initialise fills the list that the lookups read; the two start methods return early while it is
 * still null. One instance is kept across scene loads and reached through GetInstance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;

public class InterventionManager : MonoBehaviour
{
    public delegate void OnInterventionEndDelegate();
    
    /// <summary>
    /// Set by the first instance to wake. Later instances leave it alone, so GetInstance returns
    /// that first one.
    /// </summary>
    private static InterventionManager s_instance = null;
    /// <summary>
    /// Filled by Initialise from the game data. It shrinks as sequences end or are marked
    /// completed.
    /// </summary>
    private List<InterventionSequence> m_activeInterventions = null;
    /// <summary>
    /// The sequence whose dialog is pending or on screen, or null when there is none;
    /// IsIntereventionActive reports this.
    /// </summary>
    private InterventionSequence m_currentSequence = null;

    private OnInterventionEndDelegate m_onInterventionEnd;

    private bool m_isEnabled = true;

    private void Awake()
    {
        if(s_instance == null)
        {
            s_instance = this;
            // Keeps the manager, and the list it holds, alive across scene changes.
            DontDestroyOnLoad(this);
        }
    }

    public void Initialise()
    {
        m_activeInterventions = GameData.GetInstance().GetInterventionsData.GetActiveInterventions();
        m_currentSequence = null;
    }

    /// <summary>
    /// Walks the list in order and starts the first sequence that passes the requirement check,
    /// returning true once a dialog coroutine has started. Sequences flagged as unlocked by the
    /// game are skipped here and are left for StartDialog, which does not check that flag.
    /// </summary>
    public bool CheckForInterventions()
    {
        if (m_activeInterventions == null || m_isEnabled == false)
        {
            return false;
        }

        for (int index = 0; index < m_activeInterventions.Count; index++)
        {
            InterventionSequence interventionSequence = m_activeInterventions[index];

            if (interventionSequence.IsUnlockByGame() || !CheckInterventionRequirements(interventionSequence))
            {
                continue;
            }

            // Set before the coroutine starts, because DisplayIntervention hands m_currentSequence
            // to the dialog.
            m_currentSequence = interventionSequence;
            StartCoroutine(DisplayIntervention(interventionSequence.GetCurrentIntervention()));
            return true;
        }

        return false;
    }

    public void StartDialog(string dialogID)
    {
        if(m_activeInterventions == null || m_isEnabled == false)
        {
            return;
        }

        // An unknown ID yields null, which CheckInterventionRequirements rejects, so nothing
        // starts.
        InterventionSequence interventionSequence = GetInterventionSequence(dialogID);
        if(CheckInterventionRequirements(interventionSequence))
        {
            m_currentSequence = interventionSequence;
            StartCoroutine(DisplayIntervention(interventionSequence.GetCurrentIntervention()));
        }
    }

    /// <summary>
    /// Checks in this order: the manager is enabled; the sequence is unlocked both on itself and in
    /// saved data; it has not ended; one of its missions is reached; its prerequisite sequence is
    /// complete; the main menu is closed; its screen is showing. The first failing check returns
    /// false.
    /// </summary>
    private bool CheckInterventionRequirements(InterventionSequence interventionSequence)
    {
        if (interventionSequence == null || !m_isEnabled)
        {
            return false;
        }

        GameData gameData = GameData.GetInstance();
        if (!interventionSequence.IsUnlocked() || !gameData.GetInterventionsData.IsInterventionUnlocked(interventionSequence.GetID()))
        {
            return false;
        }

        // If the intervention has ended.
        if (interventionSequence.IsEnded())
        {
            return false;
        }

        // Check if the intervention is unlocked by completing a mission.
        if (!interventionSequence.IsUnlockedAt())
        {
            return false;
        }

        // Check if this intervention has a dependency.
        string completeInterventionID = interventionSequence.GetCompleteInterventionID();
        // An empty prerequisite means there is no dependency. IsInterventionCompleted counts a
        // prerequisite that is no longer in the active list as completed, so that case passes.
        if (!string.IsNullOrEmpty(completeInterventionID) && !IsInterventionCompleted(completeInterventionID))
        {
            return false;
        }

        // Check the screen ID of the intervention sequence.
        SGSceneManager sceneManager = SGSceneManager.GetInstance();

        // If the main menu is active, no intervention should be displayed.
        if (sceneManager.IsMainMenuActive())
        {
            return false;
        }

        // The screen ID may name either a screen or a popup. If it names an open popup, the
        // intervention may show over it. If it names an active screen, any open popup holds the
        // intervention back until that popup closes.
        if (!sceneManager.IsScreenActive(interventionSequence.GetScreenID()))
        {
            if (!sceneManager.IsPopUpActive(interventionSequence.GetScreenID()))
            {
                return false;
            }
        }
        else
        {
            // If the screen is active, wait until all pop ups are closed to show the intervention.
            if(sceneManager.IsAnyPopUpActive())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// An ID missing from the active list counts as completed, since finished sequences are removed
    /// from it. A null or empty ID counts as not completed.
    /// </summary>
    public bool IsInterventionCompleted(string interventionID)
    {
        if (string.IsNullOrEmpty(interventionID))
        {
            return false;
        }

        InterventionSequence sequence = GetInterventionSequence(interventionID);
        return sequence == null || sequence.IsEnded();
    }

    /// <summary>
    /// Ends a sequence without showing it: it locks the sequence in saved data, removes it from the
    /// active list, clears it as current if needed, and saves. An unknown ID does nothing.
    /// </summary>
    public void SetInterventionCompleted(string interventionID)
    {
        InterventionSequence sequence = GetInterventionSequence(interventionID);
        if (sequence == null)
        {
            return;
        }

        GameData gameData = GameData.GetInstance();
        GameDataInterventions dataInterventions = gameData.GetInterventionsData;
        dataInterventions.SetInterventionUnlocked(sequence, false);
        m_activeInterventions.Remove(sequence);

        if (m_currentSequence == sequence)
        {
            m_currentSequence = null;
        }

        // Save the new intervention state.
        gameData.SaveGame();
    }

    /// <summary>
    /// Stops every coroutine on this component, including any pending DisplayIntervention wait, so
    /// a queued dialog never opens. A dialog that is already showing is not closed by this method.
    /// </summary>
    public void CancelActiveIntervention()
    {
        if(s_instance.gameObject != null)
        {
            StopAllCoroutines();
            m_currentSequence = null;
        }
    }

    /// <summary>
    /// Linear search by sequence ID that returns null when the ID is absent. It reads the list
    /// filled by Initialise.
    /// </summary>
    public InterventionSequence GetInterventionSequence(string interventionID)
    {
        for (int index = 0; index < m_activeInterventions.Count; index++)
        {
            if (m_activeInterventions[index].GetID() == interventionID)
            {
                return m_activeInterventions[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Close callback for the dialog. It persists the current sequence as locked and removes the
    /// whole sequence from the active list, whatever its intervention index, so it cannot be picked
    /// again. It saves before sending the ended message and calling the delegate.
    /// </summary>
    private void OnInterventionEnd(SSController ctrl = null)
    {
        // Save the new intervention state.
        GameData gameData = GameData.GetInstance();
        GameDataInterventions dataInterventions = gameData.GetInterventionsData;
        dataInterventions.SetInterventionUnlocked(m_currentSequence, false);
        m_activeInterventions.Remove(m_currentSequence);
        m_currentSequence = null;
        gameData.SaveGame();

        MessageDispatcher.SendMessage("OnInterventionEnded");
        if(m_onInterventionEnd != null)
        {
            m_onInterventionEnd();
        }
    }

    /// <summary>
    /// Sends the same ended notifications as OnInterventionEnd but leaves the current sequence, the
    /// list and the save untouched.
    /// </summary>
    private void OnPopupClosed()
    {
        MessageDispatcher.SendMessage("OnInterventionEnded");
        if (m_onInterventionEnd != null)
        {
            m_onInterventionEnd();
        }
    }

    /// <summary>
    /// Polls every 0.05 s until the loading screen closes, then waits the definition's delay. The
    /// intervention argument only supplies that delay; the dialog itself receives
    /// m_currentSequence.
    /// </summary>
    public IEnumerator DisplayIntervention(Intervention intervention)
    {
        // Intervention must wait for loading screen to close.
        while (UIActions.GetInstance().IsLoadingScreenActive())
        {
            yield return new WaitForSeconds(0.05f);
        }
        
        InterventionDef interventionDef = intervention.GetDefinition();
        yield return new WaitForSeconds(interventionDef.GetDelay());
    
        GameSceneManager sceneManager = GameSceneManager.GetInstance();
        // OnInterventionEnd is passed as the dialog's close callback, which is where the sequence
        // gets recorded as done.
        sceneManager.ShowDialog("Popup_Dialog", m_currentSequence, null, OnInterventionEnd);
    }

    /// <summary>
    /// Null delegates are ignored. A subscriber stays until removed and fires after every
    /// intervention end.
    /// </summary>
    public void AddOnInterventionEnd(OnInterventionEndDelegate onInterventionEnd)
    {
        if(onInterventionEnd != null)
        {
            m_onInterventionEnd += onInterventionEnd;
        }
    }

    public void RemoveOnInterventionEnd(OnInterventionEndDelegate onInterventionEnd)
    {
        if(onInterventionEnd != null)
        {
            m_onInterventionEnd -= onInterventionEnd;
        }
    }

    /// <summary>
    /// Attaches the callback to a single intervention, found by its own ID inside the active
    /// sequences. Nothing happens if no active sequence holds that ID.
    /// </summary>
    public void AddOnInterventionEnd(string interventionID, Intervention.OnInterventionEnd onInterventionEnd)
    {
        Intervention intervention = GetIntervention(interventionID);
        if (intervention != null)
        {
            intervention.AddOnInterventionEnd(onInterventionEnd);
        }
    }

    /// <summary>
    /// Searches the sequences in list order and returns the first intervention that matches.
    /// </summary>
    public Intervention GetIntervention(string interventionID)
    {
        for (int index = 0; index < m_activeInterventions.Count; index++)
        {
            Intervention intervention = m_activeInterventions[index].GetIntervention(interventionID);
            if (intervention != null)
            {
                return intervention;
            }
        }

        return null;
    }

    public bool IsIntereventionActive()
    {
        return m_currentSequence != null;
    }

    public static InterventionManager GetInstance()
    {
        return s_instance;
    }

    public bool IsEnabled
    {
        get
        {
            return m_isEnabled;
        }

        set
        {
            m_isEnabled = value;
        }
    }
}
