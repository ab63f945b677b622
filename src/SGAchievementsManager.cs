using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Holds every achievement, built from the definitions in Resources/Achievements sorted by name
/// (the row order of the achievements screen). Lives in the global scene; progress is kept in the
/// main save file and the main cloud save.
/// </summary>
public class SGAchievementsManager : MonoBehaviour
{
	private static SGAchievementsManager s_instance;

	private List<SGAchievement> m_achievements = new List<SGAchievement>();
	private Dictionary<string, SGAchievement> m_achievementsByID = new Dictionary<string, SGAchievement>();

	public static SGAchievementsManager Instance
	{
		get { return s_instance; }
	}

	private void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			LoadDefinitions();
		}
	}

	private void LoadDefinitions()
	{
		List<SGAchievementDefinition> definitions = new List<SGAchievementDefinition>();
		foreach (Object asset in Resources.LoadAll("Achievements", typeof(SGAchievementDefinition)))
		{
			definitions.Add((SGAchievementDefinition)asset);
		}
		definitions.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < definitions.Count; i++)
		{
			// Every kind counts towards its target; a task is done at its first step.
			SGAchievement achievement = new SGAchievementCounter(definitions[i]);
			m_achievements.Add(achievement);
			m_achievementsByID[definitions[i].GetID()] = achievement;
		}
	}

	public int GetAchievementsCount()
	{
		return m_achievements.Count;
	}

	public int GetCompletedAchievementsCount()
	{
		int count = 0;
		for (int i = 0; i < m_achievements.Count; i++)
		{
			if (m_achievements[i].IsCompleted)
			{
				count++;
			}
		}
		return count;
	}

	public SGAchievement GetAchievement(int index)
	{
		return m_achievements[index];
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public SGAchievement GetAchievement(string id)
	{
		SGAchievement achievement;
		return m_achievementsByID.TryGetValue(id, out achievement) ? achievement : null;
	}

	/// <summary>
	/// An unknown id is ignored; progress on a completed achievement changes nothing.
	/// </summary>
	public void IncrementProgress(string id, int count)
	{
		SGAchievement achievement = GetAchievement(id);
		if (achievement == null || achievement.IsCompleted)
		{
			return;
		}

		achievement.IncrementProgress(count);
		if (achievement.IsCompleted)
		{
			Debug.Log("SGAchievementsManager: achievement completed: " + id);
		}
	}

	public void LoadAchievements(SGSaveFile saveFile)
	{
		for (int i = 0; i < m_achievements.Count; i++)
		{
			m_achievements[i].Load(saveFile);
		}
	}

	public void LoadAchievementsFromCloud(JSONObject cloudSave)
	{
		for (int i = 0; i < m_achievements.Count; i++)
		{
			m_achievements[i].LoadFromCloud(cloudSave);
		}
	}

	/// <summary>
	/// Writes into the open save file, and into the cloud save when one is given.
	/// </summary>
	public void SaveAchievements(SGSaveFile saveFile, JSONObject cloudSave)
	{
		for (int i = 0; i < m_achievements.Count; i++)
		{
			m_achievements[i].Save(saveFile, cloudSave);
		}
	}
}
