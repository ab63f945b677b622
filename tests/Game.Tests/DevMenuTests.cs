/*
 * Drives the dev menu through TestGame's scripted press and wait commands, then checks what its
 * handlers changed in the in-memory profile, on screen and in the save files. OpenDevMenu is a
 * shared script that creates a profile and then shows the menu. The first test restarts the game,
 * so the values it reads back must have been saved. The second test reads the save file directly
 * while saving is switched off and then on again. The last test drives a bare GameDataLevel with
 * no TestGame at all.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class DevMenuTests
{
	private static readonly string[] OpenDevMenu = { "press GameData.CreateNewProfile Bob", "press GameSceneManager.ShowPopup UIScreen_DevMenu", "wait 1" };

	[Fact]
	public void TheWorldMapDevButtonOpensTheDevMenuWhoseHandlersChangeTheSavedProfile()
	{
		using (var game = new TestGame())
		{
			game.Run("press GameData.CreateNewProfile Bob", "press UIScreen_MainMenu.OnPressedPlay", "wait 5");
			// The dev button is reached through the forest map's private m_devButton field and
			// must already be active before GoToDevMenu is pressed.
			Assert.True(SceneContent.Get<GameObject>(Object.FindObjectOfType<GameScene_WorldMap_Forest>(), "m_devButton").activeSelf);
			game.Run("press GameScene_WorldMap_Forest.GoToDevMenu", "wait 1", "press UIScreen_DevMenu.GiveSoftCurrency1000",
				"press UIScreen_DevMenu.GiveExp45", "press UIScreen_DevMenu.UnlockLevels", "wait 1");
			Assert.Contains("m_softCurrencyLabel: 1000", game.Screen());
			game.Run("press UIScreen_DevMenu.GoBackToWorldScreen", "wait 1");
			Assert.DoesNotContain("UIScreen_DevMenu", game.Screen());
			Assert.Contains("m_softCurrencyLabel: 1000", game.Screen());
			// The values below are read after a restart, so they have to come from the saved
			// profile rather than from memory.
			using (game.Restart())
			{
				GameDataPlayer player = GameData.GetInstance().GetPlayerData();
				Assert.Equal(1000, player.GetCurrency(ECurrencyType.SoftCurrency));
				// Level 1 needs 44 experience.
				Assert.Equal(new[] { 2, 1 }, new[] { player.GetLevel(), player.GetExperience() });
				// UnlockLevels opened a stage far beyond the first one.
				Assert.True(GameData.GetInstance().LevelData.IsLevelUnlocked("S6I1"));
			}
		}
	}

	[Fact]
	public void SavingCanBeSwitchedOffAndOnAndResetLeavesAFreshProfile()
	{
		using (var game = new TestGame())
		{
			game.Run(OpenDevMenu);
			// While saving is disabled, even an explicit SaveGame leaves the file's hard currency
			// at 0, so the 100 given is held only in memory.
			game.Run("press UIScreen_DevMenu.DisableSaving", "press UIScreen_DevMenu.GiveHardCurrency100", "press GameData.SaveGame");
			Assert.Contains("\"GameDataPlayer.HardCurrency\": 0", File.ReadAllText(Directory.GetFiles(game.DataDir, "Bob*")[0]));
			// Once saving is back on, giving 10 more writes 110 without an explicit save, so the
			// 100 given while saving was off was kept in memory and saved along with it.
			game.Run("press UIScreen_DevMenu.EnableSaving", "press UIScreen_DevMenu.GiveHardCurrency10");
			Assert.Contains("\"GameDataPlayer.HardCurrency\": 110", File.ReadAllText(Directory.GetFiles(game.DataDir, "Bob*")[0]));

			// The same GameData instance is kept across the reset and is read again afterwards.
			GameData data = GameData.GetInstance();
			// ResetGameData undoes LevelUp and UnlockLevels: level 1, no experience, no hard
			// currency, only the first level open and the default bow equipped.
			game.Run("press UIScreen_DevMenu.LevelUp", "press UIScreen_DevMenu.UnlockLevels", "press UIScreen_DevMenu.ResetGameData");
			GameDataPlayer player = data.GetPlayerData();
			Assert.Equal(new[] { 1, 0, 0 }, new[] { player.GetLevel(), player.GetExperience(), player.GetCurrency(ECurrencyType.HardCurrency) });
			Assert.True(data.LevelData.IsLevelUnlocked("S1F1") && !data.LevelData.IsLevelUnlocked("S1F2"));
			Assert.Same(data.GetAssetsData().GetWeaponAsset(Inventory.DEFAULT_BOW_ID), data.GetInventory().GetEquippedWeapon());
		}
	}

	[Fact]
	public void UnlockAllLevelsOpensEveryFirstSubStageAndKeepsStars()
	{
		// No TestGame is used here, since GameDataLevel is built and driven directly.
		GameDataLevel levels = new GameDataLevel();
		levels.SetLevelCompleted("S1F1", 3);
		levels.UnlockAllLevels();
		foreach (string id in SceneContent.Get<IDictionary>(levels, "m_levels").Keys)
			Assert.True(levels.IsLevelUnlocked(id) && !levels.IsLevelUnlocked(id, 2), id);
		// Stars earned before the call are kept by UnlockAllLevels.
		Assert.Equal(3, levels.GetLevelEarnedStars("S1F1"));
	}
}
