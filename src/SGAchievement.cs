using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Base for achievements; every hook is a no-op and IsCompleted is false unless a subclass
/// overrides them.
/// </summary>
public abstract class SGAchievement
{
	protected SGAchievementDefinition m_definition;

	public SGAchievement(SGAchievementDefinition definition)
	{
		m_definition = definition;
	}


	/// <summary>
	/// Receives both the local save file and the cloud JSON object, so a subclass writes its state
	/// to each.
	/// </summary>
	public virtual void Save(SGSaveFile saveFile, JSONObject cloudSave)
	{
		// Empty method, children classes can have their logic.
	}


	public virtual void Load(SGSaveFile saveFile)
	{
		// Empty method, children classes can have their logic.
	}

	public virtual void LoadFromCloud(JSONObject cloudSave)
	{
		// Empty method, children classes can have their logic.
	}

	public virtual void IncrementProgress(int count = 1)
	{
		// Empty method, children classes can have their logic.
	}

    public virtual void IncrementProgress(int count, float elapsedTime)
    {
        // Empty method, children classes can have their logic.
    }
    

	/// <summary>
	/// Does nothing here, so IsCompleted stays false for a subclass that overrides only this.
	/// </summary>
	public virtual void MarkCompleted()
	{
		// Empty method, children classes can have their logic.
	}


	public virtual bool IsCompleted
	{
		get { return false; }
	}

	public SGAchievementDefinition GetDefinition()
	{
		return m_definition;
	}
}
