/*
 * Plays through tutorial overlays and story dialogs with TestGame command scripts, then checks
 * four things: which overlay is running, what Popup_Dialog shows on game.Screen(), what
 * TutorialManager and InterventionManager report, and what the profile's save file stored. Running
 * finds an overlay object by its tutorial ID and reads its private active flag. Saved opens the
 * current profile's save file and reads one entry of a stored dictionary. Profile builds a profile
 * with the first two forest levels completed and optional extra levels unlocked, leaving the test
 * to press Play, whereas NewProfile goes through the main menu's profile creation. Several tests
 * call Restart to show that finished tutorials and dialogs persist, or that one cut short does
 * not.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Tutorials (overlays named by their tutorial IDs) and story dialogs (Popup_Dialog).
/// </summary>
public class StoryTests
{
	/// <summary>
	/// A first launch: Play, then the create-profile popup confirmed, with waits for each screen to
	/// load.
	/// </summary>
	private static readonly string[] NewProfile = { "press UIScreen_MainMenu.OnPressedPlay", "wait 2",
		"press Popup_CreateNewProfile.CreateNewProfile", "press Popup_CreateNewProfile.PressPositiveButton", "wait 5" };

	/// <summary>
	/// Whether the overlay object named by the tutorial ID runs its tutorial.
	/// </summary>
	private static bool Running(string tutorialID)
	{
		// GameObject.Find returns only active objects, so an overlay that is inactive or missing
		// counts as not running.
		GameObject overlay = GameObject.Find(tutorialID);
		return overlay != null && SceneContent.Get<bool>(overlay.GetComponent<BaseTutorial>(), "m_isTutorialActive");
	}

	/// <summary>
	/// A profile that has won the first two forest levels and reached the given ones.
	/// </summary>
	private static GameDataLevel Profile(TestGame game, params string[] unlocked)
	{
		game.Run("press GameData.CreateNewProfile Bob");
		GameDataLevel levels = GameData.GetInstance().LevelData;
		// Levels are completed on the level data rather than played; UnlockLevel gets the params
		// array, which is empty when no ID is passed.
		levels.SetLevelCompleted("S1F1");
		levels.SetLevelCompleted("S1F1_2");
		levels.UnlockLevel(unlocked);
		return levels;
	}

	/// <summary>
	/// The stored state of a tutorial or dialog sequence in the profile's save file: false once done.
	/// </summary>
	private static bool Saved(string key, string id)
	{
		// Each call opens the file anew, so it reflects what was last written to disk rather than
		// in-memory state; StartRead and EndRead bracket the single read.
		var file = new SGSaveFile(GameData.GetInstance().GetCurrentProfile().SaveFileName);
		file.StartRead();
		bool value = file.ReadDictionary<string, bool>(key, null)[id];
		file.EndRead();
		return value;
	}

	[Fact]
	public void ANewPlayerIsLedIntoTheFirstVillageAndAfterTheWinToTheNext()
	{
		using (var game = new TestGame())
		{
			game.Run(NewProfile);
			// A new profile reaches the map with the first village tutorial running.
			Assert.True(Running("Tutorial_Scene_Forest_EnterVillage1"));
			// That click ends it, and the tutorial is stored as done with none left active.
			game.Run("click 140 660", "wait 1");
			Assert.False(Running("Tutorial_Scene_Forest_EnterVillage1"));
			Assert.False(TutorialManager.GetInstance().IsTutorialActive());
			Assert.False(Saved("GameDataTutorials.Data", "tutorial1_forest1_enter_village1"));
			game.Run("press Popup_LevelPreview.EnterLevel", "wait 5", "press UIScreen_Loading.OnClickScreen");
			TestLevel.KillAll(game);
			// Polls at most 30 one-second waits for the results tutorial after the level is
			// cleared, then asserts, so a missing tutorial fails rather than loops.
			for (int i = 0; i < 30 && !Running("Tutorial_Popup_LevelResults_Continue"); i++)
				game.Wait(1);
			Assert.True(Running("Tutorial_Popup_LevelResults_Continue"));
			game.Run("press Tutorial_Popup_LevelResults_Continue.FinishTutorial", "press Popup_LevelResults.Continue", "wait 5",
				"press UIScreen_Loading.OnClickScreen", "wait 3");
			// Continuing back to the map stores the results tutorial as done and starts the second
			// village tutorial in place of the first.
			Assert.False(Saved("GameDataTutorials.Data", "tutorial2_forest1_continue"));
			Assert.True(Running("Tutorial_Scene_Forest_EnterVillage2"));
			Assert.False(Running("Tutorial_Scene_Forest_EnterVillage1"));
			// While the second tutorial runs, the earlier click opens no preview; the click at 240
			// 660 opens LEVEL_S1F1_2 and ends the tutorial.
			game.Run("click 140 660", "wait 1");
			Assert.False(GameSceneManager.GetInstance().IsPopUpActive("Popup_LevelPreview"));
			game.Run("click 240 660", "wait 1");
			Assert.Contains("m_title: LEVEL_S1F1_2", game.Screen());
			Assert.False(Running("Tutorial_Scene_Forest_EnterVillage2"));
		}
	}

	[Fact]
	public void AMarkerTappedWhileItsTutorialIsNotRunningStillFinishesItWhenItRunsForTheNextProfile()
	{
		using (var game = new TestGame())
		{
			Profile(game);
			// Bob, with the first levels already won, clicks at 140 660 and returns to the main
			// menu; Ann is then created through the profiles popup and reaches the map.
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3", "click 140 660", "wait 1", "press GameSceneManager.ClosePopup",
				"press GameScene_WorldMap_Forest.GoToMainMenu", "wait 2", "press UIScreen_MainMenu.ShowProfiles", "wait 2",
				"press Popup_Profiles.CreateNewProfile", "press UIInput.set_value Ann", "press Popup_CreateNewProfile.CreateNewProfile",
				"press Popup_CreateNewProfile.PressPositiveButton", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 3");
			Assert.True(Running("Tutorial_Scene_Forest_EnterVillage1"));
			// For Ann the overlay runs, and a single click finishes it.
			game.Run("click 140 660", "wait 1");
			Assert.False(Running("Tutorial_Scene_Forest_EnterVillage1"));
		}
	}

	[Fact]
	public void AScreenOffersItsFirstEligibleTutorialAndOnlyRepeatableOnesStayOnOffer()
	{
		using (var game = new TestGame())
		{
			GameDataLevel levels = Profile(game);
			TutorialManager tutorials = TutorialManager.GetInstance();
			// Marked completed before Play, so that dialog sequence counts as done for the rest of
			// this test.
			InterventionManager.GetInstance().SetInterventionCompleted("forest2_dialog3_seq");
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			Assert.False(tutorials.IsTutorialActive());
			// Unlocking levels starts nothing on its own: CheckForTutorials reports false while
			// the Settings popup is open and true once it closes.
			levels.UnlockLevel(new[] { "S1F2", "S1F3" });
			game.Run("press GameSceneManager.ShowPopup Popup_Settings");
			Assert.False(tutorials.CheckForTutorials());
			game.Run("press GameSceneManager.ClosePopup");
			Assert.True(tutorials.CheckForTutorials());
			game.Wait(1);
			// Of the two world-map button tutorials, the weapons shop one is offered and the
			// skills shop one is not.
			Assert.True(Running("Tutorial_UIScreen_World_PressButton_WeaponsShop"));
			Assert.False(Running("Tutorial_UIScreen_World_PressButton_SkillsShop"));
			game.Run("press Tutorial_UIScreen_World_PressButton_WeaponsShop.FinishTutorial");
			game.Run("press GameSceneManager.ShowPopup UIScreen_ShopWeapons", "wait 1");
			Assert.True(Running("Tutorial_UIScreen_ShopWeapons_BuyBow"));
			game.Run("press Tutorial_UIScreen_ShopWeapons_BuyBow.FinishTutorial");
			// Both finished tutorials are stored as done; the bow-buying sequence is gone from the
			// manager, while the enter-shop sequence stays, ended, and after Restart stays locked.
			Assert.False(Saved("GameDataTutorials.Data", "tutorial12_forest3_buy_first_bow"));
			Assert.False(Saved("GameDataTutorials.Data", "tutorial11_forest3_enter_weapons_shop"));
			Assert.Null(tutorials.GetTutorialSequence("tutorial12_forest3_buy_first_bow"));
			Assert.True(tutorials.GetTutorialSequence("tutorial11_forest3_enter_weapons_shop").IsEnded());
			game.Restart().Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			Assert.Null(TutorialManager.GetInstance().GetTutorialSequence("tutorial12_forest3_buy_first_bow"));
			Assert.False(TutorialManager.GetInstance().GetTutorialSequence("tutorial11_forest3_enter_weapons_shop").IsUnlocked());
		}
	}

	[Fact]
	public void TheSkillsShopTakesTurnsOfDialogAndTutorialForEachFirstSkillThenTheMapsDialogFollows()
	{
		using (var game = new TestGame())
		{
			Profile(game, "S1F2");
			// Soft currency is added before the three purchases in the loop below.
			GameData.GetInstance().GetPlayerData().AddCurrency(ECurrencyType.SoftCurrency, 9);
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			game.Run("press Tutorial_UIScreen_World_PressButton_SkillsShop.FinishTutorial");
			game.Run("press GameSceneManager.ShowPopup UIScreen_ShopSkills", "wait 2");
			string[] skills = { "skill_criticalshot", "skill_wall1", "spell_explosion1" };
			string[] overlays = { "BuyDamageSkill", "BuyDefensiveSkill", "BuySpell" };
			// Each round opens dialog 5, 6 or 7, which is skipped until SkipDialog returns false;
			// then the matching overlay must run, the skill is bought and the overlay finished,
			// and the two-second wait lets the next dialog open.
			for (int i = 0; i < 3; i++)
			{
				Assert.Contains("m_textLabel: FOREST1_DIALOG" + (5 + i) + "_1_1", game.Screen());
				while (TestLevel.SkipDialog(game))
					continue;
				Assert.True(Running("Tutorial_UIScreen_ShopSkills_" + overlays[i]));
				// spell_explosion1 sits on the Spells tab, so the last round switches tab before
				// selecting.
				if (i == 2)
					game.Run("press UIScreen_ShopSkills.SelectTab Spells");
				game.Run("press UIScreen_ShopSkills.SelectSkill " + skills[i], "press UIScreen_ShopSkills.BuySkill");
				game.Run("press Tutorial_UIScreen_ShopSkills_" + overlays[i] + ".FinishTutorial", "wait 2");
			}
			// After the three rounds come dialog 8 and the exit tutorial; back then closes the
			// shop, and dialog 9 waits for the next world map visit.
			Assert.Contains("m_textLabel: FOREST1_DIALOG8_1_1", game.Screen());
			while (TestLevel.SkipDialog(game))
				continue;
			Assert.True(Running("Tutorial_UIScreen_ShopSkills_Exit"));
			game.Run("press Tutorial_UIScreen_ShopSkills_Exit.FinishTutorial", "press GameSceneManager.KeyBack", "wait 2");
			Assert.DoesNotContain("UIScreen_ShopSkills", game.Screen());
			game.Run("press GameScene_WorldMap_Forest.GoToMainMenu", "wait 2", "press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			Assert.Contains("m_textLabel: FOREST1_DIALOG9_1_1", game.Screen());
		}
	}

	[Fact]
	public void APlayerWhoAlreadyOwnsTheFirstBowIsNotSentToTheWeaponsShop()
	{
		using (var game = new TestGame())
		{
			Profile(game, "S1F2", "S1F3");
			// Two earlier tutorials are completed and bow_simple is owned, then saved so that
			// Restart loads this state.
			TutorialManager.GetInstance().SetTutorialCompleted("tutorial5_forest1_enter_skills");
			TutorialManager.GetInstance().SetTutorialCompleted("tutorial8_forest1_buy_first_spell");
			GameData.GetInstance().GetInventory().AddWeapon("bow_simple");
			GameData.GetInstance().SaveGame();
			game.Restart().Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			// Owning the bow keeps the weapons shop tutorial from running and stores it as done.
			Assert.False(Running("Tutorial_UIScreen_World_PressButton_WeaponsShop"));
			Assert.False(Saved("GameDataTutorials.Data", "tutorial11_forest3_enter_weapons_shop"));
		}
	}

	[Fact]
	public void ADialogWaitsForItsMissionsItsDependencyItsScreenAndNoOpenPopup()
	{
		using (var game = new TestGame())
		{
			GameDataLevel levels = Profile(game);
			InterventionManager dialogs = InterventionManager.GetInstance();
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			// With only the first two levels won no dialog starts, and unlocking S1F2 alone is not
			// enough.
			Assert.False(dialogs.CheckForInterventions());
			levels.UnlockLevel("S1F2");
			Assert.False(dialogs.CheckForInterventions());
			dialogs.SetInterventionCompleted("forest1_dialog8_seq");
			game.Run("press GameSceneManager.ShowPopup Popup_Settings");
			// Even with forest1_dialog8_seq completed, nothing starts while the Settings popup is
			// open; closing it lets dialog 9 show.
			Assert.False(dialogs.CheckForInterventions());
			game.Run("press GameSceneManager.ClosePopup");
			Assert.True(dialogs.CheckForInterventions());
			game.Wait(1);
			Assert.Contains("m_textLabel: FOREST1_DIALOG9_1_1", game.Screen());
		}
	}

	[Fact]
	public void TheFirstLevelOpensWithAStoryDialogThatIsTappedThroughAndRemembered()
	{
		using (var game = new TestGame())
		{
			game.Run(NewProfile);
			// The village tutorial is finished before the level is entered.
			game.Run("press Tutorial_Scene_Forest_EnterVillage1.FinishTutorial");
			GameManager level = TestLevel.Enter(game);
			game.Wait(3);
			Assert.Contains("m_characterNameLabel: CHARACTER_ADONIA", game.Screen());
			Assert.Contains("m_textLabel: FOREST1_DIALOG2_1_1", game.Screen());
			// The dialog pauses the level; each tap advances one line, two from CHARACTER_ADONIA
			// and then one from CHARACTER_PEASANT.
			Assert.False(level.IsGameRunning());
			game.Run("press Popup_Dialog.OnClick", "wait 2");
			Assert.Contains("m_textLabel: FOREST1_DIALOG2_1_2", game.Screen());
			game.Run("press Popup_Dialog.OnClick", "wait 2");
			Assert.Contains("m_characterNameLabel: CHARACTER_PEASANT", game.Screen());
			Assert.True(InterventionManager.GetInstance().IsIntereventionActive());
			game.Run("press Popup_Dialog.OnClick", "wait 2");
			// The third tap closes the popup, resumes the level and stores the sequence as done.
			Assert.DoesNotContain("Popup_Dialog", game.Screen());
			Assert.False(InterventionManager.GetInstance().IsIntereventionActive());
			Assert.True(level.IsGameRunning());
			Assert.False(Saved("GameDataInterventions.Data", "forest1_dialog2_seq"));
			// After Restart, the same level opens with no dialog and runs at once.
			game.Restart();
			TestLevel.Enter(game);
			game.Wait(3);
			Assert.DoesNotContain("Popup_Dialog", game.Screen());
			Assert.True(GameManager.GetInstance().IsGameRunning());
		}
	}

	[Fact]
	public void AGameplayDialogShowsOnlyOnItsLevelAndPausesItUntilItEnds()
	{
		using (var game = new TestGame())
		{
			Profile(game, "S1F2");
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 2");
			game.Run("press Tutorial_UIScreen_World_PressButton_SkillsShop.FinishTutorial");
			GameManager level = TestLevel.Enter(game, "S1F2");
			// Portraits are read from the scene before the dialog opens, and this dialog must show
			// the third one.
			GameObject[] portraits = SceneContent.Get<GameObject[]>(TestLevel.Scene<Popup_Dialog>("Popup_Dialog"), "m_characters");
			game.Wait(3);
			Assert.Contains("m_textLabel: FOREST2_DIALOG1_1_1", game.Screen());
			Assert.True(portraits[2].activeSelf);
			Assert.False(level.IsGameRunning());
			game.Run("press Popup_Dialog.OnClick", "wait 2", "press Popup_Dialog.OnClick", "wait 2");
			Assert.DoesNotContain("Popup_Dialog", game.Screen());
			Assert.True(level.IsGameRunning());
			// Finishing this level's dialog leaves the first level's dialog uncompleted, and the
			// spell-casting tutorial follows it.
			Assert.False(InterventionManager.GetInstance().IsInterventionCompleted("forest1_dialog2_seq"));
			Assert.True(Running("Tutorial_UIScreen_Gameplay_CastSpell"));
		}
	}

	[Fact]
	public void ADialogCutShortByLeavingTheLevelIsNotStoredAsDone()
	{
		using (var game = new TestGame())
		{
			game.Run(NewProfile);
			// Goes straight to S1F1 gameplay, where the dialog check passes, then leaves for the
			// world map before tapping through.
			game.Run("press GameSceneManager.GoToGameplayScene S1F1", "wait 3");
			InterventionManager dialogs = InterventionManager.GetInstance();
			Assert.True(dialogs.CheckForInterventions());
			game.Run("press GameSceneManager.GoToWorldScene", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 3");
			Assert.False(dialogs.IsIntereventionActive());
			Assert.DoesNotContain("Popup_Dialog", game.Screen());
			// The sequence's in-memory entry stays true, which Saved treats as not done, so
			// entering the level again replays the dialog from its first line.
			Assert.True(GameData.GetInstance().GetInterventionsData.GetDataDictionary()["forest1_dialog2_seq"]);
			TestLevel.Enter(game);
			game.Wait(3);
			Assert.Contains("m_textLabel: FOREST1_DIALOG2_1_1", game.Screen());
		}
	}
}
