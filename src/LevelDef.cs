/*
 * Stores one level's definition as an editor-filled data asset. It holds scene identifiers, the
 * levels it unlocks, and rewards for each difficulty and the boss. It also holds multipliers on
 * unit count and spawn time for each difficulty, unit prefabs in three groups, and the boss prefab
 * and spawn time. It only stores and exposes these values.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelDef : ScriptableObject 
{
	[SerializeField] private string m_id;
	[SerializeField] private string m_name;
	[SerializeField] private string m_sceneId;
	[SerializeField] private string m_terrainSceneId;
	[SerializeField] private string[] m_unlockLevels;

	//money after winning a level
	[SerializeField] private int m_normalReward, m_hardReward, m_veryHardReward, m_bossReward;
	
	/// <summary>
	/// Each difficulty has a pair: one multiplier goes with m_totalUnits and one with m_spawnTime;
	/// both default to 1.
	/// </summary>
	[SerializeField] private float m_normalTotalUnitsMultiplier = 1;
	[SerializeField] private float m_normalTimeSpawnMultiplier = 1;
	
	[SerializeField] private float m_hardTotalUnitsMultiplier = 1;
	[SerializeField] private float m_hardTimeSpawnMultiplier = 1;
	
	[SerializeField] private float m_veryHardTotalUnitsMultiplier = 1;
	[SerializeField] private float m_veryHardTimeSpawnMultiplier = 1;

	[SerializeField] private GameObject[] m_easyUnits;
	[SerializeField] private GameObject[] m_mediumUnits;
	[SerializeField] private GameObject[] m_hardUnits;
	/// <summary>
	/// Base unit count and spawn time, alongside the difficulty multipliers above.
	/// </summary>
	[SerializeField] private int m_totalUnits;
	[SerializeField] private float m_spawnTime;
	
	[SerializeField] private GameObject m_bossPrefab;
	[SerializeField] private float m_bossTimeToSpawn;
	
	public GameObject GetBossPrefab()
	{
		return m_bossPrefab;
	}
	
	public string[] GetUnlockLevels()
	{
		// Builds a new array, so callers can change the result without touching the asset's own
		// list.
		string[] levels = new string[m_unlockLevels.Length];
		for(int i=0; i<m_unlockLevels.Length; i++)
		{
			levels[i] = m_unlockLevels[i];
		}
		
		return levels;
	}
	
	public string GetID()
	{
		return m_id;
	}



	public float GetBossTimeToSpawn()
	{
		return m_bossTimeToSpawn;
	}

	public string LevelNameID{get{ return m_name;}}
	public string SceneID{get{ return m_sceneId;}}
	public string TerrainSceneID{get{ return m_terrainSceneId;}}
	public int NormalReward{get{ return m_normalReward;}}
	public int HardReward{get{ return m_hardReward;}}
	public int VeryHardReward{get{ return m_veryHardReward;}}
	public int BossReward{get{ return m_bossReward;}}
	public float NormalTotalUnitsMultiplier{get{ return m_normalTotalUnitsMultiplier;}}
	public float HardTotalUnitsMultiplier{get{ return m_hardTotalUnitsMultiplier;}}
	public float VeryHardTotalUnitsMultiplier{get{ return m_veryHardTotalUnitsMultiplier;}}
	public float NormalTimeSpawnMultiplier{get{ return m_normalTimeSpawnMultiplier;}}
	public float HardTimeSpawnMultiplier{get{ return m_hardTimeSpawnMultiplier;}}
	public float VeryHardTimeSpawnMultiplier{get{ return m_veryHardTimeSpawnMultiplier;}}
	/// <summary>
	/// Unlike GetUnlockLevels, these return the asset's own arrays, so a caller's edits change the
	/// shared asset data.
	/// </summary>
	public GameObject[] EasyUnits{get{ return m_easyUnits;}}
	public GameObject[] MediumUnits{get{ return m_mediumUnits;}}
	public GameObject[] HardUnits{get{ return m_hardUnits;}}
	public int TotalUnits{get{ return m_totalUnits;}}
	public float SpawnTime{get{ return m_spawnTime;}}
}
