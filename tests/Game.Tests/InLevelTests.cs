using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class InLevelTests
{
	/// <summary>
	/// A profile with the skills given, then S1F1 entered with the content the scenes would hold: three
	/// spell slots in the HUD and the terrain's ground on layer 8 (a wide sphere whose near side lies at
	/// the enemies' depth), and the spell prefabs' particles, trigger and body.
	/// </summary>
	private static GameManager Enter(TestGame game, params string[] skills)
	{
		game.Run("press GameData.CreateNewProfile Bob", "press UIScreen_MainMenu.OnPressedPlay", "wait 2");
		foreach (string skill in skills)
			GameData.GetInstance().GetPlayerData().GiveSkill(skill);
		GameScene_Gameplay scene = TestLevel.Scene<GameScene_Gameplay>("Gameplay_Base");
		Transform hud = TestLevel.Get<GameObject>(scene, "m_hud").transform;
		TestLevel.Set(scene, "m_spellSlot", Enumerable.Range(0, 3).Select(i => TestLevel.Make<UISpellSlot>(hud, "SpellSlot" + i)).ToArray());
		SphereCollider ground = TestLevel.Make<SphereCollider>(TestLevel.Scene<SGScene>("Terrain_Forest").transform, "Ground");
		ground.gameObject.layer = 8;
		ground.radius = 1000;
		ground.transform.position = new Vector3(0, 0, TestLevel.SpawnPoint.z + 1000);
		foreach (string id in new[] { "spell_explosion1", "spell_lightingstrike1", "spell_tornado1" })
			Prefabs((SkillSpellDef)GameData.GetInstance().GetAssetsData().GetSkillAssetByID(id));
		GameManager gm = TestLevel.Enter(game);
		game.Wait(3);
		for (int i = 0; i < 30 && game.Screen().Contains("Popup_Dialog"); i++)
			game.Run("press Popup_Dialog.OnClick", "wait 1");
		return gm;
	}

	private static void Prefabs(SkillSpellDef spell)
	{
		SpellMarker marker = spell.SpellMarker.GetComponent<SpellMarker>();
		if (TestLevel.Get<ParticleSystem>(marker, "m_particleSystem") == null)
			TestLevel.Set(marker, "m_particleSystem", marker.gameObject.AddComponent<ParticleSystem>());
		GameObject particle = spell.ParticlePrefab;
		if (particle.GetComponent<Collider>() == null)
		{
			SphereCollider trigger = particle.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 2;
		}
		SpellMovable movable = particle.GetComponent<SpellMovable>();
		if (movable != null && particle.GetComponent<Rigidbody>() == null)
		{
			particle.AddComponent<Rigidbody>();
			TestLevel.Set(movable, "m_direction", Vector3.right);
		}
	}

	[Fact]
	public void Explore()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "spell_explosion1", "spell_tornado1");
			Player player = gm.GetPlayer();
			game.Wait(4);
			foreach (var e in gm.GetEnemies()) Console.WriteLine("enemy " + e.transform.position + " hp " + e.GetComponent<AIEnemy>().CurrentHealth);
			Console.WriteLine("mana " + player.CurrentMana + " running " + gm.IsGameRunning());
			Console.WriteLine(game.Run("press UISpellSlot.OnClick"));
			Vector3 p = Camera.main.WorldToScreenPoint(gm.GetEnemies()[0].transform.position);
			Console.WriteLine(game.Run(FormattableString.Invariant($"drag 640 200 {p.x:F0} {p.y:F0}"), "wait 0.5"));
			foreach (var e in gm.GetEnemies()) Console.WriteLine("enemy " + e.transform.position + " hp " + e.GetComponent<AIEnemy>().CurrentHealth);
			foreach (var s in UnityEngine.Object.FindObjectsOfType<Spell>()) Console.WriteLine("spell " + s.transform.position + " act " + s.gameObject.activeInHierarchy + " dmg " + s.Damage + " col " + s.GetComponent<Collider>());
			foreach (var s in UnityEngine.Object.FindObjectsOfType<SpellMarker>()) Console.WriteLine("marker " + s.transform.position);
			foreach (var e in gm.GetEnemies()) Console.WriteLine("enemy col " + e.GetComponent<Collider>() + " tag " + e.tag+ " act " + e.activeInHierarchy);
			Console.WriteLine("mana " + player.CurrentMana + " used " + gm.UsedSpell + " killed " + gm.GetNumberKilledEnemies());
			Console.WriteLine(game.Screen());
		}
	}

	[Fact]
	public void ExplorePause()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "spell_explosion1");
			game.Wait(2);
			Console.WriteLine("A running " + gm.IsGameRunning() + " ts " + Time.timeScale);
			Console.WriteLine(game.Run("press GameScene_Gameplay.PauseGame", "wait 1", "screen"));
			Console.WriteLine("B running " + gm.IsGameRunning() + " ts " + Time.timeScale);
			Console.WriteLine(game.Run("press Popup_PauseMenu.ResumeGame", "wait 1", "screen"));
			Console.WriteLine("C running " + gm.IsGameRunning() + " ts " + Time.timeScale);
			Console.WriteLine(game.Run("pause", "wait 1", "screen"));
			Console.WriteLine("D running " + gm.IsGameRunning() + " ts " + Time.timeScale);
			Console.WriteLine(game.Run("resume", "press Popup_PauseMenu.OnKeyBack", "wait 1", "screen"));
			Console.WriteLine("E running " + gm.IsGameRunning() + " ts " + Time.timeScale);
			Player.SetHealthBoost(10);
			game.Wait(5);
			Console.WriteLine("F hp " + gm.GetPlayer().CurrentHealth + " killed " + gm.GetNumberKilledEnemies()+ " spawned " + gm.GetNumberSpawnedEnemies());
			Console.WriteLine(game.Run("press GameScene_Gameplay.PauseGame", "press Popup_PauseMenu.RestartGame", "wait 3", "screen", "press UIScreen_Loading.OnClickScreen", "wait 1", "screen"));
			gm = GameManager.GetInstance();
			Console.WriteLine("G running " + gm.IsGameRunning() + " ts " + Time.timeScale + " hp " + gm.GetPlayer().CurrentHealth + "/" + gm.GetPlayer().MaxHealth + " spawned " + gm.GetNumberSpawnedEnemies() + " enemies " + gm.GetEnemies().Count);
			Console.WriteLine(game.Run("press GameScene_Gameplay.PauseGame", "press Popup_PauseMenu.WinLevel", "wait 3", "screen"));
			Console.WriteLine("H result " + GameData.GetInstance().GetLevelResultData.GameSucceeded + " stars " + GameData.GetInstance().GetLevelResultData.EarnedStars);
			Console.WriteLine(game.Run("press Popup_LevelResults.Continue", "wait 3", "screen"));
		}
	}
}
