/*
 * Tracks which tutorial sequences are still unlocked. It keeps sequence objects built from
 * TutorialSequenceDef assets in the Resources "Tutorials" folder, plus an id-to-flag dictionary,
 * which is the part that gets saved. Load and LoadFromCloud read the dictionary and copy each
 * stored flag onto the sequence with the same id. CreateDefault fills the dictionary with true for
 * every sequence id, and SetTutorialUnlocked updates a sequence and its dictionary entry together.
 */
using RENNOTIA.Saves;
using System.Collections.Generic;
using UnityEngine;

public class GameDataTutorials
{
    /// <summary>
    /// Null until CreateDefault, Load or LoadFromCloud assigns it; SetTutorialUnlocked,
    /// SetAllTutorialsCompleted and GetDataDictionary all need it to be set.
    /// </summary>
    private Dictionary<string, bool> m_tutorialsData;
    private List<TutorialSequence> m_tutorialSequences = new List<TutorialSequence>();

    public GameDataTutorials()
    {
    }

    public void Initialise()
    {
        if(m_tutorialSequences == null)
        {
            m_tutorialSequences = new List<TutorialSequence>();
        }

        // Every call rebuilds the list with a new sequence for each asset found.
        m_tutorialSequences.Clear();
        TutorialSequenceDef[] defs = Resources.LoadAll<TutorialSequenceDef>("Tutorials");

        for(int i = 0; i < defs.Length; i++)
        {
            TutorialSequence seq = new TutorialSequence(defs[i]);            
            m_tutorialSequences.Add(seq);
        }
    }
    
    public void CreateDefault()
    {
        if (m_tutorialSequences == null || m_tutorialSequences.Count == 0)
        {
            Initialise();
        }

        // Replaces any existing dictionary; only the dictionary gets true, and the sequence
        // objects keep their own state.
        m_tutorialsData = new Dictionary<string, bool>();
             
        for(int i = 0; i < m_tutorialSequences.Count; i++)
        {
            m_tutorialsData.Add(m_tutorialSequences[i].GetID(), true);
        }       
    }

    /// <summary>
    /// Saves only the data in this class to the save file, and to the cloud save when given.
    /// </summary>
    /// <param name="saveFile"></param>
    /// <param name="cloudSave"></param>
    public void Save(SGSaveFile saveFile, Boomlagoon.JSON.JSONObject cloudSave = null)
    {
        saveFile.Write<string, bool>("GameDataTutorials.Data", m_tutorialsData);

        if (cloudSave != null)
        {
            SaveCloud(cloudSave);
        }
    }

    public void SaveCloud(Boomlagoon.JSON.JSONObject cloudSave)
    {
        cloudSave.AddDictionaryToJson("GameDataTutorials.Data", m_tutorialsData);
    }

    /// <summary>
    /// Load tutorial data from the save file.
    /// </summary>
    /// <param name="saveFile"></param>
    public void Load(SGSaveFile saveFile)
    {
        // Load rebuilds sequences from resources each time.
        Initialise();

        m_tutorialsData = saveFile.ReadDictionary<string, bool>("GameDataTutorials.Data", m_tutorialsData);

        // When the read yields null, the default dictionary is built instead and no flags are
        // copied onto the sequences.
        if (m_tutorialsData == null)
        {
            CreateDefault();
            return;
        }
        else
        {
            // Copies each stored flag onto the sequence with the same id; a sequence whose id is
            // missing from the data keeps its current unlock state.
            for (int i = 0; i < m_tutorialSequences.Count; i++)
            {
                for (int j = 0; j < m_tutorialsData.Count; j++)
                {
                    if (m_tutorialsData.ContainsKey(m_tutorialSequences[i].GetID()))
                    {
                        m_tutorialSequences[i].SetIsUnlocked(m_tutorialsData[m_tutorialSequences[i].GetID()]);
                    }
                }
            }
        }
    }

    public void LoadFromCloud(Boomlagoon.JSON.JSONObject cloudSave)
    {
        // Unlike Load, this does not call Initialise, so flags reach only sequences already built;
        // a null result leaves both the dictionary and the sequences unchanged.
        Dictionary<string, bool> tutorialsData = cloudSave.GetDictionaryBoolFromJson("GameDataTutorials.Data");

        if (tutorialsData != null)
        {
            m_tutorialsData = tutorialsData;

            for (int i = 0; i < m_tutorialSequences.Count; i++)
            {
                for (int j = 0; j < m_tutorialsData.Count; j++)
                {
                    if (m_tutorialsData.ContainsKey(m_tutorialSequences[i].GetID()))
                    {
                        m_tutorialSequences[i].SetIsUnlocked(m_tutorialsData[m_tutorialSequences[i].GetID()]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The indexer adds the id if it was not stored yet.
    /// </summary>
    public void SetTutorialUnlocked(TutorialSequence tutorialSequence, bool isUnlocked)
    {
        tutorialSequence.SetIsUnlocked(isUnlocked);
        m_tutorialsData[tutorialSequence.GetID()] = isUnlocked;        
    }


	/// <summary>
	/// Sets every stored flag and every sequence to false; the keys are copied to a list first so
	/// that values can be changed while iterating.
	/// </summary>
	public void SetAllTutorialsCompleted()
	{
		List<string> ids = new List<string>(m_tutorialsData.Keys);

		for(int i = 0; i < ids.Count; i++)
		{
			m_tutorialsData[ids[i]] = false;
		}

		for (int i = 0; i < m_tutorialSequences.Count; i++)
		{
			m_tutorialSequences[i].SetIsUnlocked(false);
		}
	}

    public Dictionary<string, bool> GetDataDictionary()
    {
        // Returns a copy, so callers can change it without touching the state that gets saved.
        Dictionary<string, bool> data = new Dictionary<string, bool>();

        foreach (KeyValuePair<string, bool> pair in m_tutorialsData)
        {
            data.Add(pair.Key, pair.Value);
        }

        return data;
    }

    /// <summary>
    /// A sequence is active while it is unlocked, and always if it is not once-only; a once-only
    /// sequence drops out once its flag is false.
    /// </summary>
    public List<TutorialSequence> GetActiveTutorials()
    {
        List<TutorialSequence> activeSequences = new List<TutorialSequence>();

        for (int i = 0; i < m_tutorialSequences.Count; i++)
        {
            if (m_tutorialSequences[i].IsUnlocked() || !m_tutorialSequences[i].IsOnceOnly())
            {
                activeSequences.Add(m_tutorialSequences[i]);
            }
        }

        return activeSequences;
    }
}
