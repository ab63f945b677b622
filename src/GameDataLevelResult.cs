/*
 * Holds the figures from one finished level run as plain settable properties: currency and
 * experience before the run and earned during it, the parts of the reward, stars, health and
 * whether the level was completed. It also holds a success flag. Setting that flag records the
 * same value as the previous outcome and marks that a game was played.
 */
using UnityEngine;

public class GameDataLevelResult
{
	private bool m_gameSucceeded = false;
	private bool m_previousGameSucceded = false;
	private bool m_playedGame = false;

	public GameDataLevelResult()
	{
	}

	public int PreviousSoftCurrency { get; set; }
	public int EarnedSoftCurrency { get; set; }
	public int PreviousHardCurrency { get; set; }
	public int PreviousExperience { get; set; }
	public int EarnedExperience { get; set; }
	public int PreviousPlayerLevel { get; set; }
	public int EnemiesKilled { get; set; }
	public int BaseReward { get; set; }
	public int HealthReward { get; set; }
	public int LevelCompletedReward { get; set; }
	public float RewardMultiplier { get; set; }
	public int RewardTotal { get; set; }

	public int EarnedStars { get; set; }

	public float CurrentHealth { get; set; }
	public float MaxHealth { get; set; }

	public bool IsLevelCompleted { get; set; }

	/// <summary>
	/// Zeroes every per-run property and the current success flag but leaves PreviousGameSucceded
	/// and PlayedGame as they are, so after a reset they still report the last outcome that was
	/// set.
	/// </summary>
	public void Clear()
	{
		PreviousSoftCurrency = 0;
		EarnedSoftCurrency = 0;
		PreviousHardCurrency = 0;
		EarnedExperience = 0;
		PreviousExperience = 0;
		EnemiesKilled = 0;
		BaseReward = 0;
		HealthReward = 0;
		LevelCompletedReward = 0;
		RewardMultiplier = 0.0f;
		RewardTotal = 0;
		PreviousPlayerLevel = 0;
		EarnedStars = 0;
		CurrentHealth = 0.0f;
		MaxHealth = 0.0f;
		IsLevelCompleted = false;
		m_gameSucceeded = false;
	}

	public bool GameSucceeded
	{
		set
		{
			m_gameSucceeded = value;
			m_previousGameSucceded = value;
			m_playedGame = true;
		}

		get
		{
			return m_gameSucceeded;
		}
	}

	public bool PreviousGameSucceded
	{
		get
		{
			return m_previousGameSucceded;
		}
	}

	public bool PlayedGame
	{
		get
		{
			return m_playedGame;
		}
	}
}
