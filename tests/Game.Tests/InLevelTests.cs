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
		return TestLevel.Enter(game);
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
			Console.WriteLine("mana " + player.CurrentMana + " used " + gm.UsedSpell + " killed " + gm.GetNumberKilledEnemies());
			Console.WriteLine(game.Screen());
		}
	}
}
