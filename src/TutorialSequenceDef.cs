/*
 * Asset describing a tutorial sequence. It holds the sequence's ID, the mission that must be
 * unlocked first, whether the game triggers it, whether it is dropped from the active list after
 * ending, and its ordered steps. The sequence's screen is taken from its first step.
 */
using UnityEngine;
using System.Collections.Generic;


public class TutorialSequenceDef : ScriptableObject
{
    [SerializeField]
    private string m_ID;

    [SerializeField]
    private string m_unlockAtMission;

    [SerializeField]
    private int m_unlockAtWave;

    [SerializeField]
    private bool m_unlockByGame;
    
    [SerializeField]
    private List<TutorialDef> m_tutorials;

    [SerializeField]
    private bool m_onceOnly = true;

    public string GetID()
    {
        return m_ID;
    }

    public string GetScreenID()
    {
        // Needs at least one step; an empty list throws here.
        return m_tutorials[0].GetScreenID();
    }

    public string GetUnlockAtMission()
    {
        return m_unlockAtMission;
    }

    public int GetUnlockAtWave()
    {
        return m_unlockAtWave;
    }

    public bool IsOnceOnly()
    {
        return m_onceOnly;
    }

    public bool IsUnlockByGame()
    {
        return m_unlockByGame;
    }

    public List<TutorialDef> GetTutorials()
    {
        // Returns a new list on each call, holding the same step assets.
        List<TutorialDef> tutorials = new List<TutorialDef>();

        for (int i = 0; i < m_tutorials.Count; i++)
        {
            tutorials.Add(m_tutorials[i]);
        }

        return tutorials;
    }
}
