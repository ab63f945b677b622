/*
 * Tracks owned weapons as a map from ID to level, plus one equipped WeaponDef, and saves both to a
 * local save file and optionally to a cloud JSON object. Level 1 means the base weapon, and a
 * level n above 1 reads upgrade definition n-2; the damage and effect getters use this to pick
 * stats. Loading reads the map, re-equips the saved weapon ID, falling back to the default bow,
 * and for old data versions clamps levels above a weapon's maximum.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inventory definition
/// </summary>
public class Inventory
{
	public const string DEFAULT_BOW_ID = "bow_default";

	private WeaponDef m_equippedWeapon;

	/// <summary>
	/// Maps weapon ID to level; having the key is what counts as owning the weapon.
	/// </summary>
	private Dictionary<string, int> m_weapons = new Dictionary<string, int>();

	public Inventory()
	{
	}

	public void Clear()
	{
		m_weapons.Clear();
		m_equippedWeapon = null;
	}

	/// <summary>
	/// Reads m_equippedWeapon.ID, so a weapon must be equipped before saving.
	/// </summary>
	public void Save(SGSaveFile saveFile, Boomlagoon.JSON.JSONObject cloudSave = null)
	{
		saveFile.Write("Inventory.Weapons", m_weapons);
		saveFile.Write("Inventory.EquippedWeaponID", m_equippedWeapon.ID);

		if (cloudSave != null)
			SaveCloud(cloudSave);
	}

	public void SaveCloud(Boomlagoon.JSON.JSONObject cloudSave)
	{
		RENNOTIA.Saves.Utilities.AddDictionaryToJson(cloudSave, "Inventory.Weapons", m_weapons);
		RENNOTIA.Saves.Utilities.AddToJson(cloudSave, "Inventory.EquippedWeaponID", m_equippedWeapon.ID);
	}

	public void Load(SGSaveFile saveFile)
	{
		string equippedWeapon = DEFAULT_BOW_ID;

		// The current map is the fallback when the key is missing.
		m_weapons = saveFile.ReadDictionary<string, int>("Inventory.Weapons", m_weapons);
		equippedWeapon = saveFile.Read<string>("Inventory.EquippedWeaponID", DEFAULT_BOW_ID);

		GameData gameData = GameData.GetInstance();

		// EquipWeapon ignores a null asset or a weapon not in the map, leaving the previously
		// equipped weapon in place.
		EquipWeapon(gameData.GetAssetsData().GetWeaponAsset(equippedWeapon));

		// Level correction runs only on local loads with a data version below 11; the cloud path
		// skips it.
		if (GameData.GameDataVersion < 11)
			CorrectWeaponLevels();
	}

	public void LoadFromCloud(Boomlagoon.JSON.JSONObject cloudSave)
	{
		string equippedWeapon = DEFAULT_BOW_ID;

		m_weapons = RENNOTIA.Saves.Utilities.GetDictionaryIntFromJson(cloudSave, "Inventory.Weapons", m_weapons);
		equippedWeapon = RENNOTIA.Saves.Utilities.GetStringFromJson(cloudSave, "Inventory.EquippedWeaponID", DEFAULT_BOW_ID);
		
		GameData gameData = GameData.GetInstance();
		
		EquipWeapon(gameData.GetAssetsData().GetWeaponAsset(equippedWeapon));
	}

	public void AddWeapon(string weaponId, int level = 1)
	{
		// Adding an ID that is already present overwrites its stored level.
		if (!m_weapons.ContainsKey(weaponId)) 
			m_weapons.Add(weaponId, level);
		else
			m_weapons[weaponId] = level;
	}

	public bool HasWeapon(string id)
	{
		return m_weapons.ContainsKey(id);
	}

	public int GetWeaponLevel(string id)
	{
		if (m_weapons.ContainsKey(id))
			return m_weapons[id];

		// -1 marks a weapon that is not owned.
		return -1;
	}

	public void UpgradeWeapon(string id)
	{
		if (m_weapons.ContainsKey(id))
			m_weapons[id]++;
	}

	public bool IsMaxLevel(WeaponDef weapon)
	{
		// A weapon is at max once its level minus one reaches UpgradesCount: with 3 upgrades,
		// level 4 gives 4-1 >= 3.
		if (m_weapons.ContainsKey(weapon.ID) && m_weapons[weapon.ID] - 1 >= weapon.UpgradesCount)
			return true;

		return false;
	}

	public void SetMaxLevel(string weaponID)
	{
		if (m_weapons.ContainsKey(weaponID))
		{
			GameDataAssets gameDataAssets = GameData.GetInstance().GetAssetsData();	
			m_weapons[weaponID] = gameDataAssets.GetWeaponAsset(weaponID).MaxLevel;
		}
	}

	public int GetWeaponMinDamage(WeaponDef weapon)
	{
		if (m_weapons.ContainsKey(weapon.ID))
		{
			int level = m_weapons[weapon.ID];
			
			if (level > 1)
			{
				// Level 3 reads upgrade index 1; a null upgrade falls through to the final return
				// of 0.
				WeaponDef.UpgradeDef upgradeDef = weapon.GetUpgradeDef(level - 2);
				
				if (upgradeDef != null)
					return upgradeDef.MinimumDamage;
			}
			else
				return weapon.MinimumDamage;
		}
		
		return 0;
	}

	public int GetWeaponMaxDamage(WeaponDef weapon)
	{
		if (m_weapons.ContainsKey(weapon.ID))
		{
			int level = m_weapons[weapon.ID];

			if (level > 1)
			{
				WeaponDef.UpgradeDef upgradeDef = weapon.GetUpgradeDef(level - 2);

				if (upgradeDef != null)
					return upgradeDef.MaximumDamage;
			}
			else
				return weapon.MaximumDamage;
		}

		return 0;
	}

	public EffectBaseDef GetWeaponEffect(WeaponDef weapon, int effectIndex)
	{
		if (m_weapons.ContainsKey(weapon.ID))
		{
			int level = m_weapons[weapon.ID];
			
			if (level > 1)
			{
				WeaponDef.UpgradeDef upgradeDef = weapon.GetUpgradeDef(level - 2);
				
				if (upgradeDef != null)
					return upgradeDef.GetEffect(effectIndex);
			}
			else
				return weapon.GetEffect(effectIndex);
		}

		return null;
	}

	public float GetWeaponEffectValue(WeaponDef weapon, EffectBaseDef.EType effectType)
	{
		if (m_weapons.ContainsKey(weapon.ID))
		{
			int level = m_weapons[weapon.ID];
			
			if (level > 1)
			{
				WeaponDef.UpgradeDef upgradeDef = weapon.GetUpgradeDef(level - 2);

				if (upgradeDef != null)
					return upgradeDef.GetEffectValue(effectType);
			}
			else
				return weapon.GetEffectValue(effectType);
		}

		return 0.0f;
	}

	public void EquipWeapon(WeaponDef weapon)
	{
		if (weapon == null)
			return;

		if (m_weapons.ContainsKey(weapon.ID))
			m_equippedWeapon = weapon;
	}

	public void EquipWeapon(string id)
	{
		if (m_weapons.ContainsKey(id))
		{
			GameDataAssets gameDataAssets = GameData.GetInstance().GetAssetsData();
			WeaponDef weapon = gameDataAssets.GetWeaponAsset(id);
			
			m_equippedWeapon = weapon;
		}
	}

	public WeaponDef GetEquippedWeapon()
	{
		return m_equippedWeapon;
	}

	public int GetWeaponsCount()
	{
		return m_weapons.Count;
	}

	/// <summary>
	/// Maps numeric IDs to weapon ID strings; numbers with no case, such as 11 and 15, return null.
	/// </summary>
	public static string ParseWeaponID(int ID)
	{
		switch (ID)
		{
		case 0: return DEFAULT_BOW_ID;
		case 1: return "bow_simple";
		case 2: return "bow_bamboo";
		case 3: return "bow_archer";
		case 4: return "bow_willow";
		case 5: return "bow_mammoth";
		case 6: return "bow_composite";
		case 7: return "bow_cave";
		case 8: return "bow_hunting";
		case 9: return "bow_deserter";
		case 10: return "bow_elven";
		case 12: return "bow_ogre";
		case 13: return "bow_gandiva";
		case 14: return "bow_stahili";
		case 16: return "bow_spiky";
		case 17: return "bow_defense";
		case 18: return "bow_druid";
		case 19: return "bow_orc";
		case 20: return "bow_anaconda";
		case 21: return "bow_nordic";
		case 22: return "bow_gladiator";
		case 23: return "bow_amethyst";
		case 24: return "bow_mechanism";
		case 25: return "bow_paladin";
		case 26: return "bow_shadow";
		default:
			return null;
		}
	}

	/// <summary>
	/// Collects the new levels in a separate dictionary, because assigning to m_weapons inside its
	/// own foreach would break the enumeration. A level above MaxLevel becomes UpgradesCount + 1;
	/// for example, 3 upgrades gives level 4.
	/// </summary>
	private void CorrectWeaponLevels()
	{
		GameDataAssets gameDataAssets = GameData.GetInstance().GetAssetsData();
		Dictionary<string, int> fixedConversion = new Dictionary<string, int>();

		foreach (KeyValuePair<string, int> kvp in m_weapons)
		{
			var weaponAsset = gameDataAssets.GetWeaponAsset(kvp.Key);

			// If the stored level is above the max level, set it to the number of upgrades plus one
			if (kvp.Value > weaponAsset.MaxLevel)
				fixedConversion.Add(kvp.Key, weaponAsset.UpgradesCount + 1);
			else
				fixedConversion.Add (kvp.Key, kvp.Value);
		}
		// Update actual dictionary
		foreach (KeyValuePair<string, int> kvp in fixedConversion)
			m_weapons[kvp.Key] = kvp.Value;
	}
}
