/*
 * Keeps a serialized list of tips and returns a random, localised one from those whose mission
 * conditions fit the player's progress. A tip can name a mission where it starts being shown and
 * one where it stops being shown. Both are checked against the level data in GameData. The first
 * instance to wake becomes the static instance and survives scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * @class TipsManager
 */
public class TipsManager : MonoBehaviour
{
    /// <summary>
    /// A serialized tip entry. Text is passed to SGLocalisation as a key, and ValidAt and InvalidAt
    /// are mission names; either may be left empty.
    /// </summary>
    [Serializable]
    public class Tip
    {
        [SerializeField]
        private string m_name;

        [SerializeField]
        private string m_text;

        [SerializeField]
        private string m_validAt;

        [SerializeField]
        private string m_invalidAt;

        public string Name
        {
            get
            {
                return m_name;
            }
        }
        public string Text
        {
            get
            {
                return m_text;
            }
        }
        public string ValidAt
        {
            get
            {
                return m_validAt;
            }
        }
        public string InvalidAt
        {
            get
            {
                return m_invalidAt;
            }
        }
    }

    private static TipsManager s_instance;

    [SerializeField]
    private List<Tip> m_tips;

    //------------
    // MONOBEHAVIOUR
    //------------

    // --------------------------------------------
    // Awake
    // --------------------------------------------
    private void Awake()
    {
        // Later instances are not registered, so GetInstance keeps returning the first one.
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // --------------------------------------------
    // IMPLEMENTATION
    // --------------------------------------------

    public string GetRandomTip()
    {
        List<Tip> availableTips = new List<Tip>();

        // Validity is worked out again on each call, so a newly unlocked mission changes the
        // choices without a reload.
        for (int i = 0; i < m_tips.Count; i++)
        {
            if (IsTipValid(m_tips[i]))
            {
                availableTips.Add(m_tips[i]);
            }
        }

        if (availableTips.Count > 0)
        {
            // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1
            // can be picked.
            return SGLocalisation.GetLocalisedString(availableTips[UnityEngine.Random.Range(0, availableTips.Count)].Text);
        }

        // This is also what callers get when level data is not loaded, because then no tip passes
        // IsTipValid.
        return string.Empty;
    }

    private bool IsTipValid(Tip tip)
    {
        GameDataLevel levelData = GameData.GetInstance().LevelData;

        if (levelData == null)
        {
            return false;
        }

        string[] missions;

        // A mission name also covers its A, B and C variants. With InvalidAt set to m5, unlocking
        // any of m5, m5A, m5B or m5C hides the tip, and this check wins over ValidAt.
        if (!string.IsNullOrEmpty(tip.InvalidAt))
        {
            missions = new string[] {tip.InvalidAt, tip.InvalidAt + "A", tip.InvalidAt + "B", tip.InvalidAt + "C"};

            for (int i = 0; i < missions.Length; i++)
            {
                if (levelData.IsLevelUnlocked(missions[i], 1))
                {
                    return false;
                }
            }
        }
        
        bool isValid = false;

        // An empty ValidAt makes the tip valid from the start. Otherwise, one unlocked variant is
        // enough.
        if (!string.IsNullOrEmpty(tip.ValidAt))
        {
            missions = new string[] {tip.ValidAt, tip.ValidAt + "A", tip.ValidAt + "B", tip.ValidAt + "C"};

            for (int i = 0; i < missions.Length; i++)
            {
                if (levelData.IsLevelUnlocked(missions[i], 1))
                {
                    isValid = true;

                    break;
                }
            }
        }
        else
        {
            isValid = true;
        }

        return isValid;
    }

    // --------------------------------------------
    // GetInstance
    // --------------------------------------------
    public static TipsManager GetInstance()
    {
        return s_instance;
    }
}
