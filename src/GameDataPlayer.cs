/*
 * Keeps one player's progress: name, level, experience, two currencies, per-skill levels, social
 * flags, game completion and two timestamps. It writes this progress to a local save file and to a
 * JSON cloud object, and reads it back, under fixed "GameDataPlayer." keys. Save refreshes the
 * data timestamp, writes every field and calls SaveCloud when a JSON object is passed. Load and
 * LoadFromCloud read the same keys and then cap skill levels when GameData.GameDataVersion is
 * below 15. Owning a skill means its id is present in the dictionary, and this drives the reward
 * multipliers and which spell tier fills each of three slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Saves;
using Boomlagoon.JSON;

/// <summary>
/// Main data structure for player data.
/// Provides functionality for saving and loading player data and playing state
/// </summary>
public class GameDataPlayer
{
	public const string DEFAULT_PLAYER_NAME = "Agorai";
	/// <summary>
	/// Sentinel name that IsDataValid treats as no data; the parameterless constructor leaves the
	/// name at this value, so such an instance stays invalid until a name is set or loaded.
	/// </summary>
	public const string INVALID_NAME = "#Unknown#";

	private int m_level = 0;
	private int m_experience = 0;
	private int m_softCurrency = 0;
	private int m_hardCurrency = 0;
	private int m_invitedFriendsCount = 0;
	private bool m_isLikedFBPage = false;
    private bool m_isFollowedTwitter = false;
    private bool m_isToldFBFriend = false;
    private bool m_isGameCompleted = false;

	private string m_playerName = INVALID_NAME;
	/// <summary>
	/// DateTime.MinValue stands for a time never recorded; ResetData restores it for both
	/// timestamps.
	/// </summary>
	private DateTime m_lastTimeVisitedRewards = DateTime.MinValue;
	private DateTime m_playerDataTimeStamp = DateTime.MinValue;
	private string m_fileName = string.Empty;

	/// <summary>
	/// Maps skill id to level; presence of an id counts as owning the skill for HasSkill, the
	/// multipliers and the spell lookups, even when its stored level is 0.
	/// </summary>
	private Dictionary<string, int> m_skillLevels = new Dictionary<string, int>();

	public GameDataPlayer()
	{
	}

	/// <summary>
	/// Only name and file name are set; m_level stays 0 until Initialise or a load sets it.
	/// </summary>
	public GameDataPlayer(string playerName, string fileName)
	{
		m_playerName = playerName;
		m_fileName = fileName;
	}

	/// <summary>
	/// Initialise the player data at the start of a new game
	/// </summary>
	public void Initialise()
	{
        // Only the level is set; every other field keeps whatever value it already had.
        m_level = 1;
	}

	/// <summary>
	/// Resets all player data, but maintains the player's current name.
	/// </summary>
	public void ResetData()
	{
        // The player name and m_fileName are not touched, so the reset data still maps to the same
        // save file.
        m_level = 1;
		m_experience = 0;
		m_softCurrency = 0;
		m_hardCurrency = 0;
		m_invitedFriendsCount = 0;
		m_isLikedFBPage = false;
        m_isFollowedTwitter = false;
        m_isToldFBFriend = false;
        m_isGameCompleted = false;

        m_skillLevels.Clear();
		m_lastTimeVisitedRewards = DateTime.MinValue;
		m_playerDataTimeStamp = DateTime.MinValue;
	}

	/// <summary>
	/// Saves only the data in this class to the save file, and to the cloud save when given.
	/// </summary>
	/// <param name="saveFile"></param>
	/// <param name="cloudSave"></param>
	public void Save(SGSaveFile saveFile, JSONObject cloudSave = null)
	{
		// The stamp is refreshed on the object itself, so PlayerDataTimeStamp reads the time of
		// the most recent Save once this returns.
		m_playerDataTimeStamp = DateTime.Now;

		saveFile.Write<string>("GameDataPlayer.PlayerName", m_playerName);
        saveFile.Write<int>("GameDataPlayer.PlayerLevel", m_level);
		saveFile.Write<int>("GameDataPlayer.PlayerExperience", m_experience);
		saveFile.Write<int>("GameDataPlayer.SoftCurrency", m_softCurrency);
		saveFile.Write<int>("GameDataPlayer.HardCurrency", m_hardCurrency);
		saveFile.Write<string, int>("GameDataPlayer.SkillLevels", m_skillLevels);
		saveFile.Write<int>("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
		saveFile.Write<bool>("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        saveFile.Write<bool>("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        saveFile.Write<bool>("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        saveFile.Write<bool>("GameDataPlayer.IsGameCompleted", m_isGameCompleted);
        saveFile.WriteDateTime("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
		saveFile.WriteDateTime("GameDataPlayer.PlayerDataTimeStamp", m_playerDataTimeStamp);
		saveFile.Write<string>("GameDataPlayer.FileName", m_fileName);

		// The cloud copy is written after the local one, so it carries the timestamp just set
		// above.
		if (cloudSave != null)
		{
			SaveCloud(cloudSave);
		}
	}

	/// <summary>
	/// Called on its own, this writes whatever timestamp the last Save or load left, since only
	/// Save refreshes it.
	/// </summary>
	public void SaveCloud(JSONObject cloudSave)
	{
		cloudSave.AddToJson<string>("GameDataPlayer.PlayerName", m_playerName);
		cloudSave.AddToJson<int>("GameDataPlayer.PlayerLevel", m_level);
		cloudSave.AddToJson<int>("GameDataPlayer.PlayerExperience", m_experience);
		cloudSave.AddToJson<int>("GameDataPlayer.SoftCurrency", m_softCurrency);
		cloudSave.AddToJson<int>("GameDataPlayer.HardCurrency", m_hardCurrency);
		cloudSave.AddDictionaryToJson("GameDataPlayer.SkillLevels", m_skillLevels);
		cloudSave.AddToJson<int>("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
		cloudSave.AddToJson<bool>("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        cloudSave.AddToJson<bool>("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        cloudSave.AddToJson<bool>("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        cloudSave.AddToJson<bool>("GameDataPlayer.IsGameCompleted", m_isGameCompleted);
        cloudSave.AddDateTimeToJson("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
		cloudSave.AddDateTimeToJson("GameDataPlayer.PlayerDataTimeStamp", m_playerDataTimeStamp);
		cloudSave.AddToJson<string>("GameDataPlayer.FileName", m_fileName);
	}

	/// <summary>
	/// Load player data from the save file.
	/// </summary>
	/// <param name="saveFile"></param>
	public void Load(SGSaveFile saveFile)
	{
		// Each read is given the field's current value as its default argument.
		m_playerName = saveFile.Read<string>("GameDataPlayer.PlayerName", m_playerName);
        m_level = saveFile.Read<int>("GameDataPlayer.PlayerLevel", m_level);
		m_experience = saveFile.Read<int>("GameDataPlayer.PlayerExperience", m_experience);
		m_softCurrency = saveFile.Read<int>("GameDataPlayer.SoftCurrency", m_softCurrency);
		m_hardCurrency = saveFile.Read<int>("GameDataPlayer.HardCurrency", m_hardCurrency);
		m_skillLevels = saveFile.ReadDictionary<string, int>("GameDataPlayer.SkillLevels", m_skillLevels);

		// old save that was not able to validate the max level the specific skill
		if (GameData.GameDataVersion < 15)
		{
			// Runs only after the skill dictionary has been read, and looks up each skill's
			// maximum through GameData's asset data.
			CorrectSkillLevels();
		}

		m_invitedFriendsCount = saveFile.Read<int>("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
		m_isLikedFBPage = saveFile.Read<bool>("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        m_isFollowedTwitter = saveFile.Read<bool>("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        m_isToldFBFriend = saveFile.Read<bool>("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        m_isGameCompleted = saveFile.Read<bool>("GameDataPlayer.IsGameCompleted", m_isGameCompleted);
        m_lastTimeVisitedRewards = saveFile.ReadDateTime("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
		m_playerDataTimeStamp = saveFile.ReadDateTime("GameDataPlayer.PlayerDataTimeStamp", m_playerDataTimeStamp);
		m_fileName = saveFile.Read<string>("GameDataPlayer.FileName", m_fileName);
	}

	/// <summary>
	/// Mirrors Load key for key; the version check reads GameData.GameDataVersion, not a value from
	/// this JSON object.
	/// </summary>
	public void LoadFromCloud(JSONObject cloudSave)
	{
		m_playerName = cloudSave.GetStringFromJson("GameDataPlayer.PlayerName", m_playerName);
		m_level = cloudSave.GetIntFromJson("GameDataPlayer.PlayerLevel", m_level);
		m_experience = cloudSave.GetIntFromJson("GameDataPlayer.PlayerExperience", m_experience);
		m_softCurrency = cloudSave.GetIntFromJson("GameDataPlayer.SoftCurrency", m_softCurrency);
		m_hardCurrency = cloudSave.GetIntFromJson("GameDataPlayer.HardCurrency", m_hardCurrency);
		m_skillLevels = cloudSave.GetDictionaryIntFromJson("GameDataPlayer.SkillLevels", m_skillLevels);

		// old save that was not able to validate the max level the specific skill
		if (GameData.GameDataVersion < 15)
		{
			CorrectSkillLevels();
		}

		m_invitedFriendsCount = cloudSave.GetIntFromJson("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
		m_isLikedFBPage = cloudSave.GetBoolFromJson("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        m_isFollowedTwitter = cloudSave.GetBoolFromJson("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        m_isToldFBFriend = cloudSave.GetBoolFromJson("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        m_isGameCompleted = cloudSave.GetBoolFromJson("GameDataPlayer.IsGameCompleted", m_isGameCompleted);
        m_lastTimeVisitedRewards = cloudSave.GetDateTimeFromJson("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
		m_playerDataTimeStamp = cloudSave.GetDateTimeFromJson("GameDataPlayer.PlayerDataTimeStamp", m_playerDataTimeStamp);
		m_fileName = cloudSave.GetStringFromJson("GameDataPlayer.FileName", m_fileName);
	}

	/// <summary>
	/// The amount is added as given with no bounds check, so a negative amount subtracts; any type
	/// other than the two currencies is ignored.
	/// </summary>
	public void AddCurrency(ECurrencyType type, int amount)
	{
		if (type == ECurrencyType.SoftCurrency)
		{
			m_softCurrency += amount;
		}
		else if (type == ECurrencyType.HardCurrency)
		{
			m_hardCurrency += amount;
		}
	}

	/// <summary>
	/// Any currency type other than soft or hard reports 0.
	/// </summary>
	public int GetCurrency(ECurrencyType type)
	{
		if (type == ECurrencyType.SoftCurrency)
		{
			return m_softCurrency;
		}
		else if (type == ECurrencyType.HardCurrency)
		{
			return m_hardCurrency;
		}

		return 0;
	}

	/// <summary>
	/// Experience is discarded once SkillSystem reports the current level as the maximum. At most
	/// one level is gained per call: with 80 experience, a next-level cost of 100 and 250 added,
	/// experience reaches 330, drops to 230 as the level rises by one, and stays at 230 even if
	/// that exceeds the new level's cost.
	/// </summary>
	public void AddExperience(int experience)
	{
		if (SkillSystem.HasReachedMaxLevel(m_level))
		{
			return;
		}

		m_experience += experience;

		if (m_experience >= SkillSystem.GetNextLevelExperience(m_level))
		{
			m_experience -= SkillSystem.GetNextLevelExperience(m_level);
			m_level++;
		}
	}

	/// <summary>
	/// Skill value and premium bonus are treated as percentages and summed before conversion: a
	/// transmutation value of 10 plus the premium key's 20 gives 30, so the multiplier is 1.3; with
	/// neither, it stays 1.0.
	/// </summary>
	public float GetHardCurrencyRewardMultiplier()
	{
		float multiplier = 1.0f;
		float percentage = 0.0f;

		if (HasSkill("skill_transmutation"))
		{
			percentage += SkillSystem.GetSkillValue("skill_transmutation");
		}

		if (GameData.GetInstance().HasPremiumKey)
		{
			percentage += 20.0f;
		}

		if (percentage != 0.0f)
		{
			multiplier += percentage / 100.0f;
		}

		return multiplier;
	}

	/// <summary>
	/// Same rule as the hard currency multiplier, with skill_goldhunter as the skill bonus.
	/// </summary>
	public float GetSoftCurrencyRewardMultiplier()
	{
		float multiplier = 1.0f;
		float percentage = 0.0f;

		if (HasSkill("skill_goldhunter"))
		{
			percentage += SkillSystem.GetSkillValue("skill_goldhunter");
		}

		if (GameData.GetInstance().HasPremiumKey)
		{
			percentage += 20.0f;
		}

		if (percentage != 0.0f)
		{
			multiplier += percentage / 100.0f;
		}

		return multiplier;
	}

	/// <summary>
	/// Same rule as the hard currency multiplier, with skill_raven as the skill bonus.
	/// </summary>
	public float GetExperienceRewardMultiplier()
	{
		float multiplier = 1.0f;
		float percentage = 0.0f;

		if (HasSkill("skill_raven"))
		{
			percentage += SkillSystem.GetSkillValue("skill_raven");
		}

		if (GameData.GetInstance().HasPremiumKey)
		{
			percentage += 20.0f;
		}

		if (percentage != 0.0f)
		{
			multiplier += percentage / 100.0f;
		}

		return multiplier;
	}

	public int GetLevel()
	{
		return m_level;
	}

    /// <summary>
    /// Sets the level without any range check and leaves experience unchanged.
    /// </summary>
    public void SetLevel(int level)
    {
        m_level = level;
    }

	public int GetExperience()
	{
		return m_experience;
	}

	public string PlayerName
	{
		get
		{
			return m_playerName;
		}

		set
		{
			m_playerName = value;
		}
	}

	public string FileName
	{
		get
		{
			return m_fileName;
		}

		set
		{
			m_fileName = value;
		}
	}

	/// <summary>
	/// Only the sentinel name counts as invalid; an empty or null name passes.
	/// </summary>
	public bool IsDataValid()
	{
		return m_playerName != INVALID_NAME;
	}

    /// <summary>
    /// Adds the skill or overwrites its level, so giving an owned skill again with a smaller level
    /// lowers it.
    /// </summary>
    public void GiveSkill(string id, int level = 1)
    {
        if (!m_skillLevels.ContainsKey(id))
            m_skillLevels.Add(id, level);
        else
            m_skillLevels[id] = level;
    }

    public void UpgradeSkill(string id)
    {
        // The skill must already be owned; reading a missing key here throws KeyNotFoundException,
        // so GiveSkill has to come first.
        m_skillLevels[id] +=1;
    }

    public void SetSkillLevel(string skillID, int level)
	{
		// Unlike UpgradeSkill, this adds the skill when missing, because the dictionary indexer
		// setter inserts new keys.
		m_skillLevels[skillID] = level;
	}

	/// <summary>
	/// Each slot holds one spell family and yields the highest tier owned, checking tier 3, then 2,
	/// then 1; a slot with no tier owned, or a slot number outside 0 to 2, falls through to null.
	/// </summary>
	public SkillDef GetEquippedSpell(int slot)
	{
		switch (slot)
		{
			case 0:
				if (HasSkill("spell_explosion3")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_explosion3");
				else if (HasSkill("spell_explosion2")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_explosion2");
                else if (HasSkill("spell_explosion1")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_explosion1");
				break;
			case 1:
				if (HasSkill("spell_lightingstrike3")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_lightingstrike3");
				else if (HasSkill("spell_lightingstrike2")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_lightingstrike2");
                else if (HasSkill("spell_lightingstrike1")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_lightingstrike1");
				break;
			case 2:
				if (HasSkill("spell_tornado3")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_tornado3");
				else if (HasSkill("spell_tornado2")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_tornado2");
                else if (HasSkill("spell_tornado1")) return GameData.GetInstance().GetAssetsData().GetSkillAssetByID("spell_tornado1");
				break;
		}

		return null;
	}

	/// <summary>
	/// Counts the families whose tier-1 spell is owned, giving 0 to 3; a family owned only at a
	/// higher tier is not counted.
	/// </summary>
	public int GetEquippedSpellsCount()
	{
		int empty = 0;
		if (HasSkill("spell_explosion1")) empty++;
		if (HasSkill("spell_lightingstrike1")) empty++;
		if (HasSkill("spell_tornado1")) empty++;
        return empty;
    }

	public bool HasSkill(string id)
	{
		return m_skillLevels.ContainsKey(id);
	}

	public int GetSkillLevel(string id)
	{
		// An unowned skill reports level 0, the same as an owned skill stored at 0.
		if (m_skillLevels.ContainsKey(id))
		{
			return m_skillLevels[id];
		}

		return 0;
	}

	/// <summary>
	/// Caps each stored level at its SkillDef.MaxLevel, so a stored 7 against a maximum of 5
	/// becomes 5. Corrected values are collected in a separate dictionary and copied back
	/// afterwards, because assigning into m_skillLevels while enumerating it would break the
	/// enumeration.
	/// </summary>
	private void CorrectSkillLevels()
	{
		GameDataAssets assetsData = GameData.GetInstance().GetAssetsData();
		Dictionary<string, int> skillLevels = new Dictionary<string, int>();

		foreach (KeyValuePair<string, int> pair in m_skillLevels)
		{
			SkillDef skillDef = assetsData.GetSkillAssetByID(pair.Key);
			if (pair.Value > skillDef.MaxLevel)
			{
				skillLevels.Add(pair.Key, skillDef.MaxLevel);
			}
			else
			{
				skillLevels.Add(pair.Key, pair.Value);
			}
		}

		foreach (KeyValuePair<string, int> pair in skillLevels)
		{
			m_skillLevels[pair.Key] = pair.Value;
		}
	}

	public int GetSkillsCount()
	{
		return m_skillLevels.Count;
	}

	public int GetInvitedFriendsCount()
	{
		return m_invitedFriendsCount;
	}

	public void SetInvitedFriendsCount(int invitedFriendsCount)
	{
		m_invitedFriendsCount = invitedFriendsCount;
	}

	public bool IsLikedFBPage
	{
		get
		{
			return m_isLikedFBPage;
		}

		set
		{
			m_isLikedFBPage = value;
		}
	}

    public bool IsFollowedTwitter
    {
        get
        {
            return m_isFollowedTwitter;
        }

        set
        {
            m_isFollowedTwitter = value;
        }
    }

    public bool IsToldFBFriend
    {
        get
        {
            return m_isToldFBFriend;
        }

        set
        {
            m_isToldFBFriend = value;
        }
    }

    public bool IsGameCompleted
    {
        get
        {
            return m_isGameCompleted;
        }

        set
        {
            m_isGameCompleted = value;
        }
    }

    public DateTime LastTimeVisitedRewards
	{
		get
		{
			return m_lastTimeVisitedRewards;
		}

		set
		{
			m_lastTimeVisitedRewards = value;
		}
	}
	/// <summary>
	/// Save overwrites this with the current time, so a value set here lasts only until the next
	/// Save.
	/// </summary>
	public DateTime PlayerDataTimeStamp
	{
		get
		{
			return m_playerDataTimeStamp;
		}

		set
		{
			m_playerDataTimeStamp = value;
		}
	}
}
