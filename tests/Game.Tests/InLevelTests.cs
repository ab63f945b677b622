/*
 * Plays levels through TestGame. Enter prepares the profile's skills and enters a level, and Cast
 * or a scripted drag stands in for the player's touch. The tests then read scene objects, the
 * player's mana and health, and the text dump of the screen. Slot reads the gameplay scene's
 * private spell slot array, and Markers counts the live SpellMarker objects. Each test builds its
 * own game in a using block, so its profile, skills and unlocked levels are set up from scratch
 * every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// In a level: casting spells, refilling mana, and the pause menu (pause, resume, restart, quit, win).
/// </summary>
public class InLevelTests
{
	/// <summary>
	/// The profile (a new one if none is loaded) given the skills ("id" or "id:level"), then the level
	/// entered. Dialogs are tapped away.
	/// </summary>
	private static GameManager Enter(TestGame game, string level, params string[] skills)
	{
		// A save that is already loaded is reused, so a test can first add currency or unlocks
		// through TestLevel.Profile and still add skills here.
		GameDataPlayer player = GameData.GetInstance().IsGameSaveLoaded() ? GameData.GetInstance().GetPlayerData() : TestLevel.Profile(game);
		// Each entry is split at the colon: "spell_explosion1:3" gives that skill at level 3, and
		// a bare id gives level 1.
		foreach (string[] skill in skills.Select(s => s.Split(':')))
			player.GiveSkill(skill[0], skill.Length > 1 ? int.Parse(skill[1]) : 1);
		GameManager gm = TestLevel.Enter(game, level);
		game.Wait(1);
		// After one second of play, dialogs are skipped until SkipDialog reports none left, so
		// every test starts with the level running.
		while (TestLevel.SkipDialog(game)) { }
		return gm;
	}

	/// <summary>
	/// Taps the n-th shown spell slot and drags its marker from the screen's centre to the point.
	/// </summary>
	private static void Cast(TestGame game, int slot, Vector3 at)
	{
		// The drag goes from 640,360 to the target's screen position, rounded to whole pixels and
		// written with the invariant culture.
		Vector3 p = Camera.main.WorldToScreenPoint(at);
		game.Run("press GameScene_Gameplay.OnSpellSlotTouched " + slot, FormattableString.Invariant($"drag 640 360 {p.x:F0} {p.y:F0}"));
	}

	private static UISpellSlot Slot(int i)
	{
		return SceneContent.Get<UISpellSlot[]>(TestLevel.Scene<GameScene_Gameplay>("Gameplay_Base"), "m_spellSlot")[i];
	}

	private static int Markers()
	{
		// Counts markers in the whole scene. The tests expect one to exist from a slot's touch
		// until the spell is dropped or cancelled.
		return UnityEngine.Object.FindObjectsOfType<SpellMarker>().Length;
	}

	[Fact]
	public void ASpellDraggedFromItsSlotHitsTheEnemiesWhereItIsDropped()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "S1F1", "spell_explosion1");
			game.Wait(3);
			Player player = gm.GetPlayer();
			Assert.Equal("spell_explosion1", SceneContent.Get<UISprite>(Slot(0), "m_icon").spriteName);
			Vector3 target = gm.GetEnemies()[0].transform.position;
			// Here the slot is pressed through UISpellSlot's own OnClick instead of the scene's
			// slot handler, and it also puts out exactly one marker.
			game.Run("press UISpellSlot.OnClick");
			Assert.Equal(1, Markers());
			Vector3 p = Camera.main.WorldToScreenPoint(target);
			// This drag starts at 640,300 instead of Cast's centre. The 0.2 s wait lets the spell
			// land before its effects are checked.
			game.Run(FormattableString.Invariant($"drag 640 300 {p.x:F0} {p.y:F0}"), "wait 0.2");

			Assert.Equal(0, Markers());
			// Mana falls from 25 to about 15, so this spell costs about 10. The 0.2 margin allows
			// for regeneration during the wait.
			Assert.InRange(player.CurrentMana, 15, 15.2f);
			Assert.True(Slot(0).IsCooldown());
			Assert.True(gm.UsedSpell);
			Spell spell = UnityEngine.Object.FindObjectOfType<SpellAD>();
			Assert.Equal(20, spell.Damage);
			// Enemies within 2 units of the spell count as hit, and every one of them must be at 0
			// health.
			List<AIEnemy> hit = gm.GetEnemies().Select(e => e.GetComponent<AIEnemy>()).Where(e => (e.transform.position - spell.transform.position).magnitude < 2).ToList();
			Assert.NotEmpty(hit);
			Assert.All(hit, e => Assert.Equal(0, e.CurrentHealth));
		}
	}

	[Fact]
	public void ASpellIsRefusedOnCooldownOrShortManaAndATapWithoutDragCancelsIt()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "S1F1", "spell_explosion1", "spell_tornado1");
			Player player = gm.GetPlayer();
			game.Run("press GameScene_Gameplay.OnSpellSlotTouched 0");
			Assert.Equal(1, Markers());
			// Releasing the touch without a drag, by calling IT_Gesture.TouchUp with a default
			// Touch, removes the marker without casting: no cooldown starts and mana stays at 25.
			IT_Gesture.TouchUp(new Touch());
			Assert.Equal(0, Markers());
			Assert.False(Slot(0).IsCooldown());
			Assert.Equal(25, player.CurrentMana);

			Cast(game, 0, new Vector3(3, 0, 10));
			Assert.True(player.CurrentMana < 20);
			// Straight after the cast both slots are refused. Slot 0 is on cooldown, and slot 1's
			// tornado costs about 18 at level 1 (41 to 23 in the next test) while under 20 mana is
			// left.
			game.Run("press GameScene_Gameplay.OnSpellSlotTouched 0", "press GameScene_Gameplay.OnSpellSlotTouched 1");
			Assert.Equal(0, Markers());
			// Eight seconds are enough for slot 0's cooldown to end, so a touch puts out a marker
			// again.
			game.Wait(8);
			game.Run("press GameScene_Gameplay.OnSpellSlotTouched 0");
			Assert.Equal(1, Markers());
		}
	}

	[Fact]
	public void SpellDamageAndManaCostFollowTheSkillLevels()
	{
		using (var game = new TestGame())
		{
			// With these skills the pool starts at 50 instead of 25. The explosion deals 30 rather
			// than 20 and takes about 9 mana (50 to 41), and the tornado deals 25 and takes about
			// 18 (41 to 23).
			GameManager gm = Enter(game, "S1F1", "spell_explosion1:3", "spell_tornado1", "skill_improvedformula:2", "skill_mana:5");
			Player player = gm.GetPlayer();
			Assert.Equal(50, player.CurrentMana);
			Cast(game, 0, new Vector3(3, 0, 10));
			Assert.Equal(30, UnityEngine.Object.FindObjectOfType<SpellAD>().Damage);
			Assert.InRange(player.CurrentMana, 41, 41.2f);

			Cast(game, 1, new Vector3(1, 0, 10));
			SpellMovable tornado = UnityEngine.Object.FindObjectOfType<SpellMovable>();
			Assert.Equal(25, tornado.Damage);
			Assert.InRange(player.CurrentMana, 23, 23.3f);
			// The tornado moves on its own: one second after being dropped at x = 1 it is near x =
			// 4.
			game.Wait(1);
			Assert.InRange(tornado.transform.position.x, 3.5f, 4.5f);
		}
	}

	/// <summary>
	/// The spell marker a slot's touch puts out, the equipped bow and the mines come in the identity rotation.
	/// </summary>
	[Fact]
	public void MarkerBowAndMinesStandInTheIdentityRotation()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "S1F1", "spell_explosion1", "skill_mines1");
			// The mine spawner is reached through GameManager's private field and set to 2 mines
			// per spawn and at most 3, which fixes the count checked below.
			MineSpawner mines = SceneContent.Get<MineSpawner>(gm, "m_mineSpawner");
			mines.MinesPerSpawn = 2;
			mines.MaxMines = 3;
			game.Run("press GameScene_Gameplay.OnSpellSlotTouched 0", "wait 0.5");
			Assert.Equal(Quaternion.identity, UnityEngine.Object.FindObjectOfType<SpellMarker>().transform.rotation);
			// The bow is checked by its local rotation under the player, while the marker and the
			// mines are checked by their world rotation.
			Assert.Equal(Quaternion.identity, SceneContent.Get<GameObject>(gm.GetPlayer().GetComponent<PlayerShooting>(), "m_weaponObj").transform.localRotation);
			// The spawner's own mine (its prefab) and two spawned.
			TrapMine[] spawned = UnityEngine.Object.FindObjectsOfType<TrapMine>();
			Assert.Equal(3, spawned.Length);
			Assert.All(spawned, m => Assert.Equal(Quaternion.identity, m.transform.rotation));
		}
	}

	[Fact]
	public void ManaIsRefilledForCrystals()
	{
		using (var game = new TestGame())
		{
			GameDataPlayer data = TestLevel.Profile(game);
			GameData.GetInstance().LevelData.UnlockLevel("S1F3_2A");
			data.AddCurrency(ECurrencyType.HardCurrency, 10);
			// The balance is read after the 10 are added, and the refill must take exactly 2 from
			// it.
			int crystals = data.GetCurrency(ECurrencyType.HardCurrency);
			GameManager gm = Enter(game, "S1F1", "spell_explosion1");
			Cast(game, 0, new Vector3(3, 0, 10));
			// After one explosion the bar shows 15 of 25, and a refill is priced at 2 crystals.
			Assert.Contains("m_manaBarLabel: 15/25", game.Screen());
			Assert.Contains("m_manaRefillCostLabel: 2", game.Screen());
			game.Run("press UIPlayerBar.BuyMana");
			Assert.Equal(25, gm.GetPlayer().CurrentMana);
			Assert.Equal(crystals - 2, data.GetCurrency(ECurrencyType.HardCurrency));
		}
	}

	[Fact]
	public void RefillCostsTwoCrystalsPer25ManaPlusHalfTheLevelAndNeedsThemAll()
	{
		using (var game = new TestGame())
		{
			GameDataPlayer data = TestLevel.Profile(game);
			data.SetLevel(7);
			GameData.GetInstance().LevelData.UnlockLevel("S1F3_2A");
			// Whatever the profile started with, the balance becomes exactly 6, one short of the
			// refill price.
			data.AddCurrency(ECurrencyType.HardCurrency, 6 - data.GetCurrency(ECurrencyType.HardCurrency));
			GameManager gm = Enter(game, "S1F1", "spell_tornado1", "skill_mana:5");
			Player player = gm.GetPlayer();
			// A pool of 50 at level 7 gives 4 for the two lots of 25 mana plus 3 for half the
			// level, so the cost is 7.
			Assert.Equal(7, player.GetManaRefillCost());
			Cast(game, 0, new Vector3(3, 0, 10));
			float mana = player.CurrentMana;
			// With 6 crystals against a cost of 7 the purchase is refused: no crystals are taken
			// and mana moves only by regeneration.
			game.Run("press UIPlayerBar.BuyMana");
			Assert.Equal(6, data.GetCurrency(ECurrencyType.HardCurrency));
			Assert.InRange(player.CurrentMana, mana, mana + 0.1f);

			// One more crystal makes exactly 7. Buying then spends them all and fills the pool to
			// 50.
			data.AddCurrency(ECurrencyType.HardCurrency, 1);
			game.Run("press UIPlayerBar.BuyMana");
			Assert.Equal(0, data.GetCurrency(ECurrencyType.HardCurrency));
			Assert.Equal(50, player.CurrentMana);
		}
	}

	[Fact]
	public void LowManaOnS1F7AOffersTheRefillDialogThenItsTutorial()
	{
		using (var game = new TestGame())
		{
			TestLevel.Profile(game).AddCurrency(ECurrencyType.HardCurrency, 10);
			// The profile gets crystals and the levels up to S1F7A, and the village tutorial is
			// marked done before entering.
			GameData.GetInstance().LevelData.UnlockLevel(new[] { "S1F3_2A", "S1F4A", "S1F7A" });
			TutorialManager.GetInstance().SetTutorialCompleted("tutorial1_forest1_enter_village1");
			Enter(game, "S1F7A", "spell_tornado1");
			// Enter has already skipped the level's own opening dialog, so it counts as completed
			// and no intervention is active.
			Assert.True(InterventionManager.GetInstance().IsInterventionCompleted("forest7a_dialog1_seq"));
			Assert.False(InterventionManager.GetInstance().IsIntereventionActive());
			Cast(game, 0, new Vector3(3, 0, 10));
			game.Wait(1);
			// Spending mana on this level starts an intervention within a second.
			Assert.True(InterventionManager.GetInstance().IsIntereventionActive());
			while (TestLevel.SkipDialog(game)) { }
			game.Wait(1);
			// The dialog that was skipped is the forest4 one, and when it ends the refill-mana
			// tutorial becomes active.
			Assert.True(InterventionManager.GetInstance().IsInterventionCompleted("forest4_dialog1_seq"));
			Assert.True(TutorialManager.GetInstance().IsTutorialActive("Tutorial_UIScreen_Gameplay_RefillMana"));
		}
	}

	[Fact]
	public void ThePauseMenuPausesResumesAndWinsTheLevel()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "S1F1");
			game.Run("press GameScene_Gameplay.PauseGame");
			Assert.Contains("Popup_PauseMenu", game.Screen());
			Assert.False(gm.IsGameRunning());
			// Pausing stops the game clock by setting timeScale to 0.
			Assert.Equal(0, Time.timeScale);
			bool muted = GameSettings.IsMusicMuted();
			game.Run("press Popup_PauseMenu.ToggleMusic");
			Assert.NotEqual(muted, GameSettings.IsMusicMuted());
			game.Run("press Popup_PauseMenu.ResumeGame");
			Assert.DoesNotContain("Popup_PauseMenu", game.Screen());
			Assert.True(gm.IsGameRunning());

			// The scripted pause command also opens the menu. After resume, the back key closes it
			// and the level runs again.
			game.Run("pause");
			Assert.Contains("Popup_PauseMenu", game.Screen());
			game.Run("resume", "press GameSceneManager.KeyBack");
			Assert.DoesNotContain("Popup_PauseMenu", game.Screen());
			Assert.True(gm.IsGameRunning());

			// WinLevel ends the level as a three-star victory and sets timeScale back to 1, though
			// the game no longer counts as running.
			game.Run("press GameScene_Gameplay.PauseGame", "press Popup_PauseMenu.WinLevel", "wait 1");
			Assert.Contains("m_titleLabel: LEVEL_RESULT_VICTORY", game.Screen());
			Assert.True(GameData.GetInstance().GetLevelResultData.GameSucceeded);
			Assert.Equal(3, GameData.GetInstance().GetLevelResultData.EarnedStars);
			Assert.False(gm.IsGameRunning());
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void ARestartStartsAfreshKeepingTheVideoHealthBoostAndAnExitClearsIt()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game, "S1F1");
			// The castle is let fall for 12 by TestLevel so that health drops below 50. A boost of
			// 15 is then set directly.
			TestLevel.LetCastleFall(game, 12);
			Assert.True(gm.GetPlayer().CurrentHealth < 50);
			Player.SetHealthBoost(15);
			game.Run("press GameScene_Gameplay.PauseGame", "press Popup_PauseMenu.RestartGame", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 0.5");
			// The restart builds a new GameManager, so the old reference has to be replaced.
			gm = GameManager.GetInstance();
			Assert.True(gm.IsGameRunning());
			// After the restart, health is 50 + 15 = 65, full to the top, and spawning starts over
			// from one enemy.
			Assert.Equal(65, gm.GetPlayer().MaxHealth);
			Assert.Equal(65, gm.GetPlayer().CurrentHealth);
			Assert.Equal(1, gm.GetNumberSpawnedEnemies());

			// Exiting returns to the forest map with no GameManager. A level entered afterwards
			// has the plain 50 health, so the boost ended with the exit.
			game.Run("press GameScene_Gameplay.PauseGame", "press Popup_PauseMenu.ExitGame", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 1");
			Assert.StartsWith("Scene_Forest", game.Screen());
			Assert.Null(GameManager.GetInstance());
			Assert.Equal(50, TestLevel.Enter(game).GetPlayer().MaxHealth);
		}
	}
}
