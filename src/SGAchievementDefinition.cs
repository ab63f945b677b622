using UnityEngine;

/// <summary>
/// One achievement as authored: its id, kind, target count (and time limit for a timed one), the
/// localisation keys of its title and description, and its locked and unlocked sprite names.
/// </summary>
public class SGAchievementDefinition : ScriptableObject
{
	public enum AchievementType
	{
		Task,
		Count,
		Timed
	}

	[SerializeField]
	private string m_id = string.Empty;
	[SerializeField]
	private AchievementType m_type = AchievementType.Task;
	[SerializeField]
	private int m_count = 1;
	[SerializeField]
	private float m_timeLimit = 0.0f;
	[SerializeField]
	private string m_title = string.Empty;
	[SerializeField]
	private string m_description = string.Empty;
	[SerializeField]
	private string m_spriteLocked = string.Empty;
	[SerializeField]
	private string m_spriteUnlocked = string.Empty;

	/// <summary>
	/// The asset's name when no id is set.
	/// </summary>
	public string GetID()
	{
		return string.IsNullOrEmpty(m_id) ? name : m_id;
	}

	public AchievementType GetAchievementType()
	{
		return m_type;
	}

	public int GetCount()
	{
		return m_count;
	}

	public float GetTimeLimit()
	{
		return m_timeLimit;
	}

	public string GetTitle()
	{
		return m_title;
	}

	public string GetDescription()
	{
		return m_description;
	}

	public string GetSpriteLockedID()
	{
		return m_spriteLocked;
	}

	public string GetSpriteUnlockedID()
	{
		return m_spriteUnlocked;
	}
}
