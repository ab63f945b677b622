using UnityEngine;
using System.Collections.Generic;
using com.ootii.Messages;
using ThreeDefenders;

/// <summary>
/// Runs one level: spawns the waves and the boss, counts spawns and kills, pauses, and at the end
/// (every enemy killed, or the player's health gone) fills the level result and shows it.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Share of health left at the end needed for three and for two stars; any win earns one.
	/// </summary>
	private const float THREE_STARS_HEALTH = 0.8f;
	private const float TWO_STARS_HEALTH = 0.5f;

	[SerializeField] private Player m_player;
	[SerializeField] private Castle m_castle;
	[SerializeField] private MineSpawner m_mineSpawner;

	private static GameManager s_instance;
	/// <summary>
	/// Chosen in the level preview before the gameplay scene loads.
	/// </summary>
	private static EDifficulty s_selectedDifficulty = EDifficulty.Normal;

	private LevelDef m_levelDef;
	private List<GameObject> m_enemies = new List<GameObject>();
	private GameObject[] m_spawnPoints = new GameObject[0];

	private int m_unitsToSpawn;
	private int m_spawnedUnits;
	private int m_killedEnemies;
	private bool m_bossSpawned;
	private float m_waveSpawnTime;
	private float m_spawnTimer;
	private float m_bossTimer;

	private bool m_isGameRunning;
	private bool m_isPaused;
	private bool m_hasMines;

	public bool UsedSpell { get; set; }

	/// <summary>
	/// Null outside gameplay, that is while no gameplay scene is active.
	/// </summary>
	public static GameManager GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = (GameManager)FindObjectOfType(typeof(GameManager));
		}
		return s_instance;
	}

	public static void SetSelectedLevelDifficulty(EDifficulty difficulty)
	{
		s_selectedDifficulty = difficulty;
	}

	public static EDifficulty GetSelectedLevelDifficulty()
	{
		return s_selectedDifficulty;
	}

	private void OnEnable()
	{
		s_instance = this;
	}

	private void OnDisable()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	/// <summary>
	/// Sets up the level before the loading screen ends: counts, castle and mines.
	/// </summary>
	public void OnEnter(LevelDef levelDef)
	{
		GameData data = GameData.GetInstance();
		m_levelDef = levelDef;
		data.GetLevelResultData.Clear();

		m_unitsToSpawn = (int)(levelDef.TotalUnits * data.GetDifficultyTotalUnitsMultiplier(levelDef, s_selectedDifficulty) + 0.5f);
		m_waveSpawnTime = levelDef.SpawnTime * data.GetDifficultyTimeSpawnMultiplier(levelDef, s_selectedDifficulty);
		m_spawnedUnits = 0;
		m_killedEnemies = 0;
		m_bossSpawned = false;
		m_spawnTimer = 0.0f;
		m_bossTimer = 0.0f;
		m_enemies.Clear();
		m_isGameRunning = false;
		m_isPaused = false;
		UsedSpell = false;

		// The highest mines skill owned sets the mines' damage.
		GameDataPlayer playerData = data.GetPlayerData();
		m_hasMines = false;
		for (int tier = 3; tier >= 1 && !m_hasMines; --tier)
		{
			string skillID = "skill_mines" + tier;
			if (playerData.HasSkill(skillID))
			{
				m_hasMines = true;
				m_mineSpawner.GetMinePrefabScript().Damage = SkillSystem.GetSkillValue(skillID);
			}
		}

		m_castle.Initialise();
	}

	/// <summary>
	/// Starts the level once the loading screen is gone. The first unit comes at once.
	/// </summary>
	public void OnGameStarted()
	{
		m_spawnPoints = GameObject.FindGameObjectsWithTag(TAG.SPAWN_POINT);
		m_spawnTimer = m_waveSpawnTime;
		m_isGameRunning = true;
		m_player.SetShootingEnabled(true);

		if (m_hasMines)
		{
			m_mineSpawner.StartSpawning();
		}
	}

	private void Update()
	{
		if (!m_isGameRunning)
		{
			return;
		}

		if (m_spawnedUnits < m_unitsToSpawn)
		{
			m_spawnTimer += Time.deltaTime;
			if (m_spawnTimer >= m_waveSpawnTime)
			{
				m_spawnTimer -= m_waveSpawnTime;
				SpawnEnemy(PickUnit());
			}
		}
		else if (HasBoss() && !m_bossSpawned)
		{
			m_bossTimer += Time.deltaTime;
			if (m_bossTimer >= m_levelDef.GetBossTimeToSpawn())
			{
				m_bossSpawned = true;
				SpawnEnemy(m_levelDef.GetBossPrefab());
			}
		}

		if (m_player.CurrentHealth <= 0)
		{
			EndGame(false);
			return;
		}

		m_enemies.RemoveAll(enemy => enemy == null || !enemy.activeInHierarchy);
		if (GetNumberSpawnedEnemies() >= GetNumberEnemiesToKill() && m_enemies.Count == 0)
		{
			EndGame(true);
		}
	}

	/// <summary>
	/// The first third of the wave comes from the easy units, the second from the medium and the
	/// rest from the hard ones; an empty group hands over to the next one that has units.
	/// </summary>
	private GameObject PickUnit()
	{
		GameObject[][] groups = { m_levelDef.EasyUnits, m_levelDef.MediumUnits, m_levelDef.HardUnits };
		int group = m_spawnedUnits * 3 / m_unitsToSpawn;
		for (int i = 0; i < groups.Length; ++i)
		{
			GameObject[] units = groups[(group + i) % groups.Length];
			if (units != null && units.Length > 0)
			{
				return units[Random.Range(0, units.Length)];
			}
		}
		return null;
	}

	private void SpawnEnemy(GameObject prefab)
	{
		if (prefab == null)
		{
			return;
		}

		Vector3 position = m_spawnPoints.Length > 0 ? m_spawnPoints[Random.Range(0, m_spawnPoints.Length)].transform.position : transform.position;
		// Enemies face -x, the way they march.
		Transform enemy = PoolBoss.SpawnInPool(prefab.transform, position, Quaternion.LookRotation(Vector3.left));
		m_spawnedUnits++;
		OnEnemySummoned(enemy.gameObject);
	}

	private bool HasBoss()
	{
		return m_levelDef.GetBossPrefab() != null;
	}

	public void OnEnemySummoned(GameObject enemy)
	{
		if (!m_enemies.Contains(enemy))
		{
			m_enemies.Add(enemy);
		}
	}

	/// <summary>
	/// A kill earns the enemy's currency and experience into the level result.
	/// </summary>
	public void OnEnemyKilled(AIEnemy enemy)
	{
		m_killedEnemies++;
		m_enemies.Remove(enemy.gameObject);
		GameData.GetInstance().AddRewardForKill(enemy);
	}

	public void EndGame(bool succeeded)
	{
		m_isGameRunning = false;
		m_player.SetShootingEnabled(false);
		if (m_hasMines)
		{
			m_mineSpawner.StopSpawning();
		}

		// Popup_LevelResults pays the rewards and records the stars and unlocks.
		FillLevelResult(succeeded);
		MessageDispatcher.SendMessage("OnShowGameResults");
		GameSceneManager.GetInstance().ShowPopup("Popup_LevelResults");
	}

	/// <summary>
	/// Stars come from the share of health left. The base reward is the one the level preview
	/// showed for the difficulty, the health reward that share of it, and the total is their sum
	/// times the hard currency multiplier. Losing earns only the kills' gold and experience.
	/// </summary>
	private void FillLevelResult(bool succeeded)
	{
		GameData data = GameData.GetInstance();
		GameDataPlayer playerData = data.GetPlayerData();
		GameDataLevelResult result = data.GetLevelResultData;

		float healthShare = m_player.MaxHealth > 0 ? m_player.CurrentHealth / m_player.MaxHealth : 0.0f;

		result.GameSucceeded = succeeded;
		result.EnemiesKilled = m_killedEnemies;
		result.CurrentHealth = m_player.CurrentHealth;
		result.MaxHealth = m_player.MaxHealth;
		result.IsLevelCompleted = data.LevelData.IsLevelCompleted(m_levelDef.GetID());
		result.EarnedStars = !succeeded ? 0 : healthShare >= THREE_STARS_HEALTH ? 3 : healthShare >= TWO_STARS_HEALTH ? 2 : 1;

		result.BaseReward = succeeded ? GetLevelReward(result.IsLevelCompleted) : 0;
		result.HealthReward = (int)(result.BaseReward * healthShare);
		result.LevelCompletedReward = 0;
		result.RewardMultiplier = playerData.GetHardCurrencyRewardMultiplier();
		result.RewardTotal = (int)((result.BaseReward + result.HealthReward + result.LevelCompletedReward) * result.RewardMultiplier + 0.5f);
		// Gold already holds the goldhunter bonus, added per kill.
		result.EarnedExperience = (int)(result.EarnedExperience * playerData.GetExperienceRewardMultiplier() + 0.5f);

		result.PreviousSoftCurrency = playerData.GetCurrency(ECurrencyType.SoftCurrency);
		result.PreviousHardCurrency = playerData.GetCurrency(ECurrencyType.HardCurrency);
		result.PreviousExperience = playerData.GetExperience();
		result.PreviousPlayerLevel = playerData.GetLevel();
	}

	/// <summary>
	/// As Popup_LevelPreview shows it: a boss level not completed yet pays the boss reward on
	/// Normal.
	/// </summary>
	private int GetLevelReward(bool completedBefore)
	{
		switch (s_selectedDifficulty)
		{
			case EDifficulty.Hard:
				return m_levelDef.HardReward;
			case EDifficulty.VeryHard:
				return m_levelDef.VeryHardReward;
			default:
				return HasBoss() && !completedBefore ? m_levelDef.BossReward : m_levelDef.NormalReward;
		}
	}

	public void PauseGame(SSController controller = null)
	{
		m_isPaused = true;
		Time.timeScale = 0.0f;
	}

	public void ResumeGame()
	{
		m_isPaused = false;
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// The gameplay scene is loaded again next (its player and castle are read once, so the level
	/// starts from scratch); the video health boost stays for it.
	/// </summary>
	public void OnRestart()
	{
		ClearLevel();
		Destroy(transform.root.gameObject);
	}

	public void OnExit()
	{
		ClearLevel();
		MessageDispatcher.SendMessage("OnGameExit");
	}

	/// <summary>
	/// Pooled enemies and projectiles outlive the scene, so they go back to the pool here.
	/// </summary>
	private void ClearLevel()
	{
		m_isGameRunning = false;
		ResumeGame();
		if (m_hasMines)
		{
			m_mineSpawner.StopSpawning();
		}

		for (int i = 0; i < m_enemies.Count; ++i)
		{
			if (m_enemies[i] != null && m_enemies[i].activeInHierarchy)
			{
				PoolBoss.Despawn(m_enemies[i].transform);
			}
		}
		m_enemies.Clear();

		if (ProjectilesManager.Instance != null)
		{
			ProjectilesManager.Instance.DespawnAll();
		}
	}

	public bool IsGameRunning()
	{
		return m_isGameRunning && !m_isPaused;
	}

	public LevelDef GetSelectedLevelDef() { return m_levelDef; }
	public Player GetPlayer() { return m_player; }
	public Castle GetCastle() { return m_castle; }
	public List<GameObject> GetEnemies() { return m_enemies; }
	public int GetNumberEnemiesToKill() { return m_unitsToSpawn + (m_levelDef != null && HasBoss() ? 1 : 0); }
	public int GetNumberSpawnedEnemies() { return m_spawnedUnits; }
	public int GetNumberKilledEnemies() { return m_killedEnemies; }
	public float GetWaveSpawnTime() { return m_waveSpawnTime; }
}
