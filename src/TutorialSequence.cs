/*
 * Runtime state for one tutorial sequence: its definition, a copy of its step list, the index of
 * the current step, and the unlocked and ended flags. TutorialManager reads GetCurrentTutorial,
 * advances with SetNextIntervention, and checks the flags before starting the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSequence
{
    private TutorialSequenceDef m_definition;

    private bool m_isUnlocked = true;
    private bool m_isEnded;
    private int m_interventionIndex;

    private List<TutorialDef> m_tutorials;

    public TutorialSequence(TutorialSequenceDef definition)
    {
        m_definition = definition;
        // GetTutorials returns a new list, so this sequence never changes the asset's own list.
        m_tutorials = m_definition.GetTutorials();

        Reset();
    }

    public void Reset()
    {
        m_isUnlocked = true;
        // Reset also sets the unlocked flag back to true, which undoes an earlier
        // SetIsUnlocked(false).
        m_interventionIndex = 0;
        m_isEnded = false;
    }

    public void SetNextIntervention()
    {
        m_interventionIndex++;

        // The sequence ends once the index passes the last step. With three steps, the third call
        // moves the index to 3 and sets m_isEnded, and GetCurrentTutorial then returns null.
        if (m_interventionIndex >= m_tutorials.Count)
        {
            m_isEnded = true;
        }
    }

    public TutorialDef GetCurrentTutorial()
    {
        if (m_interventionIndex < m_tutorials.Count)
        {
            return m_tutorials[m_interventionIndex];
        }

        return null;
    }

    /// <summary>
    /// appliction defines when this tutoiral is unlocked (event based)
    /// </summary>
    /// <param name="isUnlocked"></param>
    public void SetIsUnlocked(bool isUnlocked)
    {
        m_isUnlocked = isUnlocked;
    }

    public bool IsUnlocked()
    {
        return m_isUnlocked;
    }

    public bool IsUnlockedAt()
    {
        GameDataLevel gameDataLevel = GameData.GetInstance().LevelData;

        string mission = m_definition.GetUnlockAtMission();

        // An empty mission name means there is no requirement. Otherwise the mission must be
        // unlocked, checked with the argument 1 as in TipsManager.
        return string.IsNullOrEmpty(mission) || gameDataLevel.IsLevelUnlocked(mission, 1 );
    }

    public bool IsEnded()
    {
        return m_isEnded;
    }

    public string GetID()
    {
        return m_definition.GetID();
    }

    public bool IsOnceOnly()
    {
        return m_definition.IsOnceOnly();
    }

    public bool IsUnlockByGame()
    {
        return m_definition.IsUnlockByGame();
    }

    public string GetScreenID()
    {
        return m_definition.GetScreenID();
    }
}
