/*
 * Shows a level's name plus stars and rewards for three difficulty slots, and lets the player pick
 * one before entering. OnSet always fills slot 0 from difficulty 1, and fills slots 1 and 2 only
 * when difficulties 2 and 3 are unlocked, selecting the highest unlocked slot by calling the
 * Select methods in ascending order. EnterLevel stores the chosen difficulty, saves, starts
 * gameplay and closes the popup. Each LevelDifficulty wraps one slot's widgets and derives its
 * unlocked state from whether its lock object is active.
 */
using System;
using UnityEngine;

public class Popup_LevelPreview : Popup
{
	public override void OnSet(object data)
	{
		base.OnSet(data);
		this.m_levelDef = (LevelDef)data;
		GameData instance = GameData.GetInstance();
		// A null payload returns before any widget is touched.
		if (this.m_levelDef == null || instance == null)
		{
			return;
		}
		GameDataLevel levelData = instance.LevelData;
		this.m_title.text = SGLocalisation.GetLocalisedString(this.m_levelDef.LevelNameID);
		this.m_difficulties[0].SetStarsAmount(levelData.GetLevelEarnedStars(this.m_levelDef.GetID(), 1));
		// Slot 0 shows the boss reward only while the level has a boss and is not yet completed; a
		// completed boss level shows NormalReward.
		if (this.IsBossFight())
		{
			this.m_difficulties[0].SetRewardAmount(this.m_levelDef.BossReward);
		}
		else
		{
			this.m_difficulties[0].SetRewardAmount(this.m_levelDef.NormalReward);
		}
		// Normal is selected first so a level with nothing else unlocked still has a selection; a
		// later Select call overrides it.
		this.SelectNormal();
		if (levelData.IsLevelUnlocked(this.m_levelDef.GetID(), 2))
		{
			this.m_difficulties[1].SetUnlocked(true);
			this.m_difficulties[1].SetStarsAmount(levelData.GetLevelEarnedStars(this.m_levelDef.GetID(), 2));
			this.m_difficulties[1].SetRewardAmount(this.m_levelDef.HardReward);
			// SetUnlocked must run before this, because SelectHard checks the lock object that
			// SetUnlocked just toggled.
			this.SelectHard();
		}
		else
		{
			this.m_difficulties[1].SetUnlocked(false);
		}
		if (levelData.IsLevelUnlocked(this.m_levelDef.GetID(), 3))
		{
			this.m_difficulties[2].SetUnlocked(true);
			this.m_difficulties[2].SetStarsAmount(levelData.GetLevelEarnedStars(this.m_levelDef.GetID(), 3));
			this.m_difficulties[2].SetRewardAmount(this.m_levelDef.VeryHardReward);
			this.SelectVeryHard();
		}
		else
		{
			this.m_difficulties[2].SetUnlocked(false);
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public void EnterLevel()
	{
		GameManager.SetSelectedLevelDifficulty(this.m_selectedDifficulty);
		GameSceneManager instance = GameSceneManager.GetInstance();
		// The game is saved before switching scenes, and the popup is closed after gameplay has
		// been requested.
		GameData.GetInstance().SaveGame();
		instance.GoToGameplayScene(this.m_levelDef, true);
		instance.ClosePopup(null);
	}

	public void SelectNormal()
	{
		this.UnselectAllDifficulties();
		this.m_difficulties[0].SetSelected(true);
		this.m_selectedDifficulty = EDifficulty.Normal;
	}

	public void SelectHard()
	{
		if (this.m_difficulties[1].IsUnlocked())
		{
			this.UnselectAllDifficulties();
			this.m_difficulties[1].SetSelected(true);
			this.m_selectedDifficulty = EDifficulty.Hard;
		}
	}

	public void SelectVeryHard()
	{
		if (this.m_difficulties[2].IsUnlocked())
		{
			this.UnselectAllDifficulties();
			this.m_difficulties[2].SetSelected(true);
			this.m_selectedDifficulty = EDifficulty.VeryHard;
		}
	}

	private void UnselectAllDifficulties()
	{
		for (int i = 0; i < this.m_difficulties.Length; i++)
		{
			this.m_difficulties[i].SetSelected(false);
		}
	}

	private bool IsBossFight()
	{
		GameData instance = GameData.GetInstance();
		// The boss counts only until the level's first completion, after which the normal reward
		// applies.
		return this.m_levelDef.GetBossPrefab() != null && !instance.LevelData.IsLevelCompleted(this.m_levelDef.GetID());
	}

	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private Popup_LevelPreview.LevelDifficulty[] m_difficulties;

	private LevelDef m_levelDef;

	private EDifficulty m_selectedDifficulty;

	[Serializable]
	public class LevelDifficulty
	{
		public void SetSelected(bool isSelected)
		{
			this.m_selection.SetActive(isSelected);
		}

		public void SetUnlocked(bool isUnlocked)
		{
			// m_lock is optional; without one the slot always reports unlocked.
			if (this.m_lock != null)
			{
				this.m_lock.SetActive(!isUnlocked);
			}
			this.m_icon.SetActive(isUnlocked);
			if (!isUnlocked)
			{
				this.SetStarsAmount(0);
				this.SetSelected(false);
			}
			// The whole star row is toggled through the first star's parent, so m_stars needs at
			// least one element.
			this.m_stars[0].transform.parent.gameObject.SetActive(isUnlocked);
			this.m_reward.SetActive(isUnlocked);
		}

		public bool IsUnlocked()
		{
			// This reads back the state SetUnlocked writes: unlocked when there is no lock object
			// or the lock is not active in the hierarchy.
			return !(this.m_lock != null) || !this.m_lock.activeInHierarchy;
		}

		public void SetStarsAmount(int amount)
		{
			// Example: amount 2 with 3 stars lights stars 0 and 1 and dims star 2; an amount above
			// the array length lights all of them.
			for (int i = 0; i < this.m_stars.Length; i++)
			{
				if (i < amount)
				{
					this.m_stars[i].SetStarActive(true);
				}
				else
				{
					this.m_stars[i].SetStarActive(false);
				}
			}
		}

		public void SetRewardAmount(int amount)
		{
			// Concatenating with an empty string turns the int into its decimal text.
			this.m_rewardLabel.text = string.Empty + amount;
		}

		[SerializeField]
		private UIStar[] m_stars;

		[SerializeField]
		private GameObject m_selection;

		[SerializeField]
		private GameObject m_lock;

		[SerializeField]
		private GameObject m_icon;

		[SerializeField]
		private GameObject m_reward;

		[SerializeField]
		private UILabel m_rewardLabel;
	}
}
