/*
 * Authored data for an intervention sequence, stored as a Unity asset. It holds the sequence ID,
 * the screen or popup it shows on, the missions that unlock it, a prerequisite sequence, two
 * flags, and the ordered intervention definitions. InterventionSequence reads all of this through
 * the getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterventionSequenceDef : ScriptableObject
{
    [SerializeField]
    private string m_ID;

    [SerializeField]
    private string m_screenID;

    [SerializeField]
    private string[] m_unlockAtMissions;

    [SerializeField]
    private string m_completeInterventionID;

    [SerializeField]
    private bool m_unlockByGame;

    [SerializeField]
    private List<InterventionDef> m_interventions;

    /// <summary>
    /// Defaults to true for newly created assets.
    /// </summary>
    [SerializeField]
    private bool m_onceOnly = true;

    public string GetID()
    {
        return m_ID;
    }

    public string GetScreenID()
    {
        return m_screenID;
    }

    public string[] GetUnlockAtMission()
    {
        return m_unlockAtMissions;
    }

    public string GetCompleteInterventionID()
    {
        return m_completeInterventionID;
    }

    public bool IsOnceOnly()
    {
        return m_onceOnly;
    }

    public bool IsUnlockByGame()
    {
        return m_unlockByGame;
    }

    /// <summary>
    /// Returns a new list holding the same definitions, so a caller can add or remove entries
    /// without changing the asset's order or count. The definitions themselves are shared, not
    /// copied.
    /// </summary>
    public List<InterventionDef> GetInterventions()
    {
        List<InterventionDef> copyList = new List<InterventionDef>();
        for(int index = 0; index < m_interventions.Count; index++)
        {
            copyList.Add(m_interventions[index]);
        }

        return copyList;
    }
}
