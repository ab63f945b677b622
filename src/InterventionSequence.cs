/*
 * Runtime state for one authored sequence. It wraps each intervention definition in an
 * Intervention and tracks which one is current and whether the sequence is unlocked or ended.
 * SetNextIntervention steps the index and marks the sequence ended after the last intervention.
 * The unlock checks combine the definition's flags with level progress from the game data and the
 * level currently selected in the game manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterventionSequence
{
    private InterventionSequenceDef m_definition;
    private bool m_isUnlocked = true;
    private bool m_isEnded;

    private int m_interventionIndex;
    private List<Intervention> m_interventions;

    /// <summary>
    /// Builds its own list from the copy the definition returns, so the asset's list is untouched.
    /// Reset then sets the starting state.
    /// </summary>
    public InterventionSequence(InterventionSequenceDef definition)
    {
        m_definition = definition;
        List<InterventionDef> interventionsDef = m_definition.GetInterventions();
        m_interventions = new List<Intervention>();
        for (int index = 0; index < interventionsDef.Count; index++)
        {
            Intervention intervention = new Intervention(interventionsDef[index]);
            m_interventions.Add(intervention);
        }

        Reset();
    }
   
    public void Reset()
    {
        m_isUnlocked = true;
        m_interventionIndex = 0;
        m_isEnded = false;
    }

    /// <summary>
    /// With three interventions, the third call moves the index to 3 and marks the sequence ended,
    /// after which GetCurrentIntervention returns null.
    /// </summary>
    public void SetNextIntervention()
    {
        m_interventionIndex++;
        if (m_interventionIndex >= m_interventions.Count)
        {
            m_isEnded = true;
        }
    }

    /// <summary>
    /// Returns null once the index passes the last intervention, and straight away for a sequence
    /// with no interventions.
    /// </summary>
    public Intervention GetCurrentIntervention()
    {
        if(m_interventionIndex < m_interventions.Count)
        {
            return m_interventions[m_interventionIndex];
        }
         return null;
    }

    public Intervention GetIntervention(string interventionID)
    {
        for (int index = 0; index < m_interventions.Count; index++)
        {
            if(m_interventions[index].GetID() == interventionID)
            {
                return m_interventions[index];
            }
        }

        return null;
    }

    public void SetIsUnlocked(bool isUnlocked)
    {
        m_isUnlocked = isUnlocked;
    }

    public bool IsUnlocked()
    {
        return m_isUnlocked;
    }

    public bool IsUnlockByGame()
    {
        return m_definition.IsUnlockByGame();
    }

    /// <summary>
    /// True when at least one listed mission is unlocked; an empty list gives false. For a sequence
    /// on a gameplay screen that the game does not unlock itself, the selected level must also be
    /// one of those missions.
    /// </summary>
    public bool IsUnlockedAt()
    {
        GameDataLevel gameDataLevel = GameData.GetInstance().LevelData;
        string[] unlockAtMissions = m_definition.GetUnlockAtMission();
        bool checkMissionsUnlocked = false;
        
        for(int index = 0; index < unlockAtMissions.Length; index++)
        {
            if(!string.IsNullOrEmpty(unlockAtMissions[index]) && gameDataLevel.IsLevelUnlocked(unlockAtMissions[index], 1))
            {
                checkMissionsUnlocked = true;
            }
        }

        if(checkMissionsUnlocked == false)
        {
            return false;
        }
        
        GameManager gameManager = GameManager.GetInstance();
        LevelDef levelDef = null;
        if(gameManager != null)
        {
            levelDef = gameManager.GetSelectedLevelDef();
        }

        // The screen ID is matched by substring, so any ID containing "Gameplay" qualifies. With
        // no game manager or no selected level, the level match is skipped.
        if(!m_definition.IsUnlockByGame() && levelDef != null && m_definition.GetScreenID().Contains("Gameplay"))
        {
            bool checkLevelDefID = false;
            for(int index = 0; index < unlockAtMissions.Length; index++)
            {
                if (levelDef.GetID() == unlockAtMissions[index])
                {
                    checkLevelDefID = true;
                }
            }

            if(!checkLevelDefID)
            {
                return false;
            }
        }

        return true;
    }

    public string GetCompleteInterventionID()
    {
        return m_definition.GetCompleteInterventionID();
    }

    public bool IsEnded()
    {
        return m_isEnded;
    }

    public bool IsOnceOnly()
    {
        return m_definition.IsOnceOnly();
    }

    public string GetID()
    {
        return m_definition.GetID();
    }

    public string GetScreenID()
    {
        return m_definition.GetScreenID();
    }
}
