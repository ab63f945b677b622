/*
 * Tracks which dialog intervention sequences are unlocked, built from InterventionSequenceDef
 * assets in the "Dialogs" resources folder. Each InterventionSequence carries its own flag, and a
 * dictionary keyed by sequence ID holds the same flags for the local and cloud saves. Load or
 * CreateDefault fills the dictionary, and the setters then write both places so they stay in step.
 * GetActiveInterventions keeps only sequences still playable, and IsInterventionUnlocked answers
 * through that filter.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataInterventions
{
    private List<InterventionSequence> m_interventionSequences = new List<InterventionSequence>();
    /// <summary>
    /// Maps sequence ID to unlocked flag; it stays null until CreateDefault, Load or a non-null
    /// LoadFromCloud runs, and the setters and GetDataDictionary need it set.
    /// </summary>
    private Dictionary<string, bool> m_interventionData;

    public GameDataInterventions()
    {

    }

    public void Initialise()
    {
        if (m_interventionSequences == null)
        {
            m_interventionSequences = new List<InterventionSequence>();
        }

        // Each loaded definition is wrapped in a new InterventionSequence and appended to whatever
        // the list already holds.
        Object[] scripts = Resources.LoadAll("Dialogs", typeof(InterventionSequenceDef));

        foreach (InterventionSequenceDef interventionSequence in scripts)
        {
            InterventionSequence newInterventionSequence = new InterventionSequence(interventionSequence);

            m_interventionSequences.Add(newInterventionSequence);
        }
    }

    public void CreateDefault()
    {
        if (m_interventionSequences == null || m_interventionSequences.Count == 0)
        {
            Initialise();
        }

        // Every known ID starts unlocked, and when two sequences share an ID only one entry is
        // kept.
        m_interventionData = new Dictionary<string, bool>();

        for (int i = 0; i < m_interventionSequences.Count; ++i)
        {
            string levelID = m_interventionSequences[i].GetID();

            if (!m_interventionData.ContainsKey(levelID))
            {
                m_interventionData.Add(levelID, true);
            }
        }
    }

    public void Save(SGSaveFile saveFile, Boomlagoon.JSON.JSONObject cloudSave = null)
    {
        saveFile.Write<string, bool>("GameDataInterventions.Data", m_interventionData);

        if(cloudSave != null) {
            SaveCloud(cloudSave);
        }
    }

    public void SaveCloud(Boomlagoon.JSON.JSONObject cloudSave)
    {
        RENNOTIA.Saves.Utilities.AddDictionaryToJson<string, bool>(cloudSave, "GameDataInterventions.Data", m_interventionData);
    }

    public void Load(SGSaveFile saveFile)
    {
        Initialise();

        // A null result from the save file is replaced by defaults below. Otherwise the stored
        // flags are copied onto the sequences, and sequences whose ID has no entry keep their
        // current state.
        m_interventionData = saveFile.ReadDictionary<string, bool>("GameDataInterventions.Data", m_interventionData);

        //Local save is null, create default
        if (m_interventionData == null)
        {
            CreateDefault();
        }
        else
        {
            for (int i = 0; i < m_interventionSequences.Count; ++i)
            {
                for (int j = 0; j < m_interventionData.Count; ++j)
                {
                    string interventionName = m_interventionSequences[i].GetID();
                    if (m_interventionData.ContainsKey(interventionName))
                    {
                        m_interventionSequences[i].SetIsUnlocked(m_interventionData[interventionName]);
                    }
                }
            }
        }
    }

    public void LoadFromCloud(Boomlagoon.JSON.JSONObject cloudSave)
    {
        // A null cloud result leaves the dictionary and the sequences as they were. A non-null one
        // replaces the dictionary outright, so IDs missing from it are dropped until a setter adds
        // them back.
        Dictionary<string, bool> newData = RENNOTIA.Saves.Utilities.GetDictionaryBoolFromJson(cloudSave, "GameDataInterventions.Data");

        //Cloud save is not null
        if (newData != null)
        {
            m_interventionData = newData;

            for (int i = 0; i < m_interventionSequences.Count; ++i)
            {
                for (int j = 0; j < m_interventionData.Count; ++j)
                {
                    string interventionName = m_interventionSequences[i].GetID();
                    if (m_interventionData.ContainsKey(interventionName))
                    {
                        m_interventionSequences[i].SetIsUnlocked(m_interventionData[interventionName]);
                    }
                }
            }
        }
    }

    public void SetInterventionUnlocked(InterventionSequence interventionSequence, bool isUnlocked)
    {
        interventionSequence.SetIsUnlocked(isUnlocked);
        m_interventionData[interventionSequence.GetID()] = isUnlocked;
    }

    public void SetInterventionUnlocked(string interventionID, bool isUnlocked)
    {
        // Every sequence with a matching ID is updated, not just the first, and the key is written
        // below even when no sequence has this ID.
        for (int i = 0; i < m_interventionSequences.Count; ++i)
        {
            if (m_interventionSequences[i].GetID() == interventionID)
            {
                m_interventionSequences[i].SetIsUnlocked(isUnlocked);
            }
        }

        m_interventionData[interventionID] = isUnlocked;
    }

    public void SetAllInterventionsCompleted()
    {
        // The keys are copied first because assigning through the indexer while enumerating Keys
        // would invalidate the enumerator.
        List<string> keys = new List<string>(m_interventionData.Keys);

        for (int i = 0; i < keys.Count; ++i)
        {
            m_interventionData[keys[i]] = false;
        }

        for (int i = 0; i < m_interventionSequences.Count; ++i)
        {
            // After this only repeatable sequences remain active.
            m_interventionSequences[i].SetIsUnlocked(false);
        }

    }
    public bool IsInterventionUnlocked(string interventionID)
    {
        // Only active sequences are searched, so a locked once-only sequence and an unknown ID
        // both give false; a locked repeatable one is found and also gives false.
        List<InterventionSequence> interventionSequences = GetActiveInterventions();

        for (int i = 0; i < interventionSequences.Count; ++i)
        {
            if (interventionSequences[i].GetID() == interventionID)
            {
                return interventionSequences[i].IsUnlocked();
            }
        }

        return false;
    }

    public Dictionary<string, bool> GetDataDictionary()
    {
        Dictionary<string, bool> newData = new Dictionary<string, bool>();

        foreach (var data in m_interventionData)
        {
            newData.Add(data.Key, data.Value);
        }

        return newData;
    }

    public List<InterventionSequence> GetActiveInterventions()
    {
        // A new list is built on each call. A sequence is kept when it is unlocked or not
        // once-only, so a locked repeatable sequence stays while a locked once-only one is
        // dropped.
        List<InterventionSequence> interventionSequences = new List<InterventionSequence>();

        for (int i = 0; i < m_interventionSequences.Count; ++i)
        {
            //Unlocked or repeatable intervention scripts
            if (m_interventionSequences[i].IsUnlocked() || !m_interventionSequences[i].IsOnceOnly())
            {
                interventionSequences.Add(m_interventionSequences[i]);
            }
        }

        return interventionSequences;
    }
}
