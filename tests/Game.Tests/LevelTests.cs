using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	private static LevelDef Level(string id)
	{
		return Resources.Load<LevelDef>("Levels/" + id);
	}

	/// <summary>
	/// A profile that has seen the first level's dialog (nothing pauses the level) and reached S1F1_2.
	/// </summary>
	private static GameDataPlayer Profile(TestGame game)
	{
		GameDataPlayer player = TestLevel.Profile(game);
		InterventionManager.GetInstance().SetInterventionCompleted("forest1_dialog2_seq");
		GameData.GetInstance().LevelData.UnlockLevel("S1F1_2");
		return player;
	}

	private static AIEnemy[] Enemies(GameManager gm)
	{
		return gm.GetEnemies().Select(e => e.GetComponent<AIEnemy>()).ToArray();
	}

	/// <summary>
	/// TotalUnits × the difficulty's multiplier come, the first at once, then one every SpawnTime × its
	/// multiplier; the boss GetBossTimeToSpawn seconds after the last.
	/// </summary>
	[Theory]
	[InlineData(EDifficulty.Normal, 3, 2.0f)]
	[InlineData(EDifficulty.Hard, 6, 1.0f)]
	public void UnitsComeByDifficultyAndTheBossLast(EDifficulty difficulty, int units, float interval)
	{
		using (var game = new TestGame())
		{
			Profile(game);
			LevelDef level = Level("S1F1_2");
			SceneContent.Set(level, "m_totalUnits", 3);
			SceneContent.Set(level, "m_spawnTime", 2.0f);
			SceneContent.Set(level, "m_hardTotalUnitsMultiplier", 2.0f);
			SceneContent.Set(level, "m_hardTimeSpawnMultiplier", 0.5f);
			SceneContent.Set(level, "m_bossPrefab", Level("S1F7A").GetBossPrefab());
			SceneContent.Set(level, "m_bossTimeToSpawn", 4.0f);
			GameManager gm = TestLevel.Enter(game, "S1F1_2", difficulty);
			Assert.Equal(units + 1, gm.GetNumberEnemiesToKill());
			Assert.Equal(1, gm.GetNumberSpawnedEnemies());
			for (int i = 2; i <= units; i++)
			{
				game.Wait(interval - 0.1f);
				Assert.Equal(i - 1, gm.GetNumberSpawnedEnemies());
				game.Wait(0.1f);
				Assert.Equal(i, gm.GetNumberSpawnedEnemies());
			}
			game.Wait(3.9f);
			Assert.Equal(units, gm.GetEnemies().Count);
			game.Wait(0.2f);
			Assert.True(Enemies(gm).Last().IsBoss());
			Assert.Equal(units + 1, gm.GetNumberSpawnedEnemies());
		}
	}

	/// <summary>
	/// A dead enemy counts and pays once, however many more hits it takes; a pooled one comes back whole.
	/// </summary>
	[Fact]
	public void EnemyKilledOnceOnly()
	{
		using (var game = new TestGame())
		{
			Profile(game);
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			AIEnemy enemy = Enemies(gm)[0];
			enemy.ApplyDamage(100, true);
			game.Wait(0.1f);
			enemy.ApplyDamage(100, true);
			game.Wait(5);
			Assert.Equal(1, gm.GetNumberKilledEnemies());
			Assert.Equal(5, GameData.GetInstance().GetLevelResultData.EarnedSoftCurrency);
			Assert.Equal(20, GameData.GetInstance().GetLevelResultData.EarnedExperience);
			Assert.Contains(enemy, Enemies(gm));
			Assert.Equal(enemy.Health, enemy.CurrentHealth);
		}
	}

	/// <summary>
	/// A hit is deflected at the deflection chance; any other loses the reduction's share. Criticals come
	/// at the critical chance and add 100% + critical power.
	/// </summary>
	[Fact]
	public void PlayerRollsWithSeededRandom()
	{
		using (var game = new TestGame())
		{
			GameDataPlayer data = Profile(game);
			data.GiveSkill("skill_deflection", 5);
			data.GiveSkill("skill_damagereduction", 3);
			data.GiveSkill("skill_criticalshot", 5);
			data.GiveSkill("skill_criticalpower", 1);
			Player player = TestLevel.Enter(game, "S1F1_2").GetPlayer();
			Random.InitState(1);
			int deflected = 0;
			for (int i = 0; i < 1000; i++)
			{
				float before = player.CurrentHealth;
				bool blocked;
				player.ApplyDamage(0.01f, out blocked);
				deflected += blocked ? 1 : 0;
				Assert.Equal(blocked ? 0 : 0.01f * 0.85f, before - player.CurrentHealth, 4);
			}
			Assert.InRange(deflected, 220, 280);
			Assert.InRange(Enumerable.Range(0, 1000).Count(i => player.IsCriticalDamage()), 100, 160);
			Random.InitState(5);
			float damage = player.GetDamage();
			Random.InitState(5);
			Assert.Equal(damage * (2 + SkillSystem.GetSkillValue("skill_criticalpower") / 100), player.GetDamage(true), 3);
		}
	}

	/// <summary>
	/// With multiple arrows at level 15 a click fires three: the second at the skill's share of the damage,
	/// the third at half that.
	/// </summary>
	[Fact]
	public void ClickFiresMultipleArrows()
	{
		using (var game = new TestGame())
		{
			Profile(game).GiveSkill("skill_multiplearrows", 15);
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			GameObject arrow = SceneContent.Get<GameObject>(gm.GetPlayer().GetComponent<PlayerShooting>(), "m_projectile");
			SceneContent.Set(arrow.GetComponent<Projectile>(), "m_speed", 0f);
			Vector3 p = Camera.main.WorldToScreenPoint(Enemies(gm)[0].transform.position);
			game.Run($"click {p.x:F0} {p.y:F0}", "wait 0.2");
			float[] shares = Object.FindObjectsOfType<Projectile>().Select(a => a.Damage).ToArray();
			float value = SkillSystem.GetSkillValue("skill_multiplearrows");
			Assert.Equal(3, shares.Length);
			Assert.InRange(shares[0], 2, 4);
			Assert.InRange(shares[1] / (value / 100), 2, 4);
			Assert.InRange(shares[2] / (value / 200), 2, 4);
		}
	}

	/// <summary>
	/// A penetrating arrow hurts every enemy in its line; a plain one stops at the first.
	/// </summary>
	[Theory]
	[InlineData(true, 9)]
	[InlineData(false, 10)]
	public void PenetratingArrowGoesThrough(bool penetrate, float secondHealth)
	{
		using (var game = new TestGame())
		{
			Profile(game);
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			game.Wait(3.1f);
			AIEnemy[] enemies = Enemies(gm);
			enemies[0].transform.position = new Vector3(3, 0, 10);
			enemies[1].transform.position = new Vector3(5, 0, 10);
			GameObject prefab = SceneContent.Get<GameObject>(gm.GetPlayer().GetComponent<PlayerShooting>(), "m_projectile");
			Transform arrow = ProjectilesManager.Instance.CreateProjectile(prefab);
			arrow.position = new Vector3(1, 0, 10);
			arrow.LookAt(new Vector3(9, 0, 10));
			Projectile projectile = arrow.GetComponent<Projectile>();
			projectile.Damage = 1;
			projectile.OwnerTag = "Player";
			projectile.CanPenetrate = penetrate;
			game.Wait(0.3f);
			Assert.Equal(9, enemies[0].CurrentHealth);
			Assert.Equal(secondHealth, enemies[1].CurrentHealth);
		}
	}

	/// <summary>
	/// While paused no unit comes and no mana comes back; both go on after resuming.
	/// </summary>
	[Fact]
	public void PauseStopsSpawnsAndMana()
	{
		using (var game = new TestGame())
		{
			Profile(game);
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			Player player = gm.GetPlayer();
			player.SpendMana(20);
			float mana = player.CurrentMana;
			game.Run("press GameScene_Gameplay.PauseGame", "wait 10");
			Assert.Equal(1, gm.GetNumberSpawnedEnemies());
			Assert.Equal(mana, player.CurrentMana);
			game.Run("press Popup_PauseMenu.ResumeGame", "wait 3");
			Assert.Equal(2, gm.GetNumberSpawnedEnemies());
			Assert.True(player.CurrentMana > mana);
		}
	}

	/// <summary>
	/// Mana comes back by ManaRegenAmount every ManaRegenTime seconds.
	/// </summary>
	[Fact]
	public void ManaRegeneratesAtItsInterval()
	{
		using (var game = new TestGame())
		{
			Profile(game);
			Player player = TestLevel.Enter(game, "S1F1_2").GetPlayer();
			player.SpendMana(20);
			game.Wait(11);
			float expected = 11 / player.ManaRegenTime * player.ManaRegenAmount;
			Assert.InRange(player.CurrentMana - 5, expected - 0.1f, expected + 0.1f);
		}
	}

	/// <summary>
	/// A summoner at the wall summons one unit per attack, up to its summon amount.
	/// </summary>
	[Fact]
	public void SummonerSummonsUpToItsAmount()
	{
		using (var game = new TestGame())
		{
			Profile(game);
			GameObject summoner = Level("S4EF1").HardUnits[1];
			SceneContent.Set(summoner.GetComponent<AIEnemySummoner>(), "m_summonAmount", 2);
			SceneContent.Set(Level("S1F1_2"), "m_totalUnits", 1);
			SceneContent.Set(Level("S1F1_2"), "m_easyUnits", new[] { summoner });
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			game.Wait(40);
			Assert.Equal(3, Enemies(gm).Length);
		}
	}

	/// <summary>
	/// Stars by the health left (80% three, 50% two, else one); the health reward is that share of the
	/// base reward, the total their sum times the hard currency multiplier.
	/// </summary>
	[Theory]
	[InlineData(0.875f, 3, 8)]
	[InlineData(0.625f, 2, 6)]
	[InlineData(0.25f, 1, 2)]
	public void StarsAndRewardsFollowHealthLeft(float share, int stars, int healthReward)
	{
		using (var game = new TestGame())
		{
			Profile(game);
			SceneContent.Set(Level("S1F1_2"), "m_totalUnits", 1);
			GameManager gm = TestLevel.Enter(game, "S1F1_2");
			Player player = gm.GetPlayer();
			SceneContent.Set(player, "m_currentHealth", player.MaxHealth * share);
			TestLevel.KillAll(game);
			GameDataLevelResult result = GameData.GetInstance().GetLevelResultData;
			Assert.Equal(stars, result.EarnedStars);
			Assert.Equal(10, result.BaseReward);
			Assert.Equal(healthReward, result.HealthReward);
			Assert.Equal(10 + healthReward, result.RewardTotal);
		}
	}
}
