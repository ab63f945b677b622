using System;
using Boomlagoon.JSON;
using RENNOTIA.Saves;

/// <summary>
/// Progress towards a target count (at least 1, so a task is a counter of one). Progress never
/// passes the target, and loading from the cloud only ever raises it.
/// </summary>
public class SGAchievementCounter : SGAchievement
{
	private int m_currentCount = 0;

	public SGAchievementCounter(SGAchievementDefinition definition) : base(definition)
	{
	}

	public int GetCurrentCount()
	{
		return m_currentCount;
	}

	public override bool IsCompleted
	{
		get { return m_currentCount >= Target; }
	}

	public override void IncrementProgress(int count = 1)
	{
		m_currentCount = Clamp(m_currentCount + count);
	}

	public override void Save(SGSaveFile saveFile, JSONObject cloudSave)
	{
		saveFile.Write<int>(Key, m_currentCount);
		cloudSave.AddToJson<int>(Key, m_currentCount);
	}

	public override void Load(SGSaveFile saveFile)
	{
		m_currentCount = Clamp(saveFile.Read<int>(Key, m_currentCount));
	}

	public override void LoadFromCloud(JSONObject cloudSave)
	{
		m_currentCount = Math.Max(m_currentCount, Clamp(cloudSave.GetIntFromJson(Key, m_currentCount)));
	}

	private int Target
	{
		get { return Math.Max(1, m_definition.GetCount()); }
	}

	private string Key
	{
		get { return "SGAchievements." + m_definition.GetID() + ".Count"; }
	}

	private int Clamp(int count)
	{
		return Math.Min(Math.Max(count, 0), Target);
	}
}
