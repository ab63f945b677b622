/*
 * Each test boots the game in a fresh data folder through TestGame, builds a profile directly on
 * GameData or through the main menu, then drives the world map with press, click, drag and wait
 * commands. Results are read from the screen dump or from named members fetched by
 * SceneContent.Get. Enter, GateOpen and NoTutorialsOrDialogs set up the map state that several
 * tests share. Every test owns its TestGame in a using block, so Engine.Reset runs when it ends,
 * and the next TestGame puts the statics back, so no test sees another's profile.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// World map (issue 5), on the map content host/ gives: the forest camera looking down from 10 units up, level S1F1 at
/// screen point (140, 660), S1F2 at (340, 660) and the swamp gate at (1140, 160) (SceneContent.WorldMap).
/// </summary>
public class WorldMapTests
{
	/// <summary>
	/// The map is fetched after the boot, and TestLevel.Scene loads it hidden if needed, so the map
	/// can be inspected before Play is pressed.
	/// </summary>
	static TestGame Start(out GameScene_WorldMap map)
	{
		var game = new TestGame();
		map = TestLevel.Scene<GameScene_WorldMap>("Scene_Forest");
		return game;
	}

	/// <summary>
	/// Each level is a child of m_mapLevelsParent named by its id. An unknown id makes Find return
	/// null, and GetComponent then throws.
	/// </summary>
	static MapLevel Level(GameScene_WorldMap map, string id)
	{
		return SceneContent.Get<GameObject>(map, "m_mapLevelsParent").transform.Find(id).GetComponent<MapLevel>();
	}

	static GameObject Part(GameScene_WorldMap map, string level, string part)
	{
		return SceneContent.Get<GameObject>(Level(map, level), part);
	}

	static Popup_LevelPreview.LevelDifficulty[] PreviewRows()
	{
		return SceneContent.Get<Popup_LevelPreview.LevelDifficulty[]>(TestLevel.Scene<Popup_LevelPreview>("Popup_LevelPreview"), "m_difficulties");
	}

	/// <summary>
	/// A null world keeps the current world, so Enter(game) just reloads the map that is showing.
	/// The world ID is set before GoToWorldScene is pressed, and the loading screen must be tapped
	/// away before the map runs.
	/// </summary>
	static void Enter(TestGame game, string world = null)
	{
		GameDataLevel levels = GameData.GetInstance().LevelData;
		levels.SetCurrentWorldID(world ?? levels.GetCurrentWorldID());
		game.Run("press GameSceneManager.GoToWorldScene", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 2");
	}

	/// <summary>
	/// A profile on the forest map with the swamp gate shown (S2S1 open, S1F7A done), no tutorials or dialogs.
	/// </summary>
	static void GateOpen(TestGame game)
	{
		GameData data = GameData.GetInstance();
		data.CreateNewProfile("Bob");
		data.LevelData.UnlockLevel("S2S1");
		data.LevelData.SetLevelCompleted("S1F7A");
		// Turned off before Play is pressed, so no tutorial or dialog covers the map or blocks its
		// input.
		NoTutorialsOrDialogs();
		game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
		Enter(game);
	}

	static void NoTutorialsOrDialogs()
	{
		TutorialManager.GetInstance().IsEnabled = false;
		InterventionManager.GetInstance().IsEnabled = false;
	}

	[Fact]
	public void TheMapShowsTheProfilesLevelsAndHudAndADragMovesItsCamera()
	{
		using (TestGame game = Start(out GameScene_WorldMap map))
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			// With a new profile and S1F2 still locked, map input is blocked, so this drag leaves
			// the camera at (0, 10, 0).
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3", "drag 640 360 440 360");
			Assert.True(GameScene_WorldMap.IsHUDShown());
			Assert.False(Part(map, "S1F1", "m_lock").activeSelf);
			Assert.True(Part(map, "S1F2", "m_lock").activeSelf);
			Assert.True(SGFOWManager.Instance.IsRevealed(Level(map, "S1F1").transform.position));
			Assert.False(SGFOWManager.Instance.IsRevealed(Level(map, "S1F2").transform.position));
			Assert.False(SceneContent.Get<GameObject>(map, "m_gateSwamp").activeSelf);
			Assert.Equal(new Vector3(0, 10, 0), Camera.main.transform.position);

			GameDataLevel levels = GameData.GetInstance().LevelData;
			levels.SetLevelCompleted("S1F1", 2);
			levels.UnlockLevel("S1F2");
			// Only x and z of the stored position are used here: (3, 0, 4) puts the camera at (3,
			// 10, 4).
			levels.SetCameraPosition(new Vector3(3, 0, 4));
			NoTutorialsOrDialogs();
			Enter(game);
			Assert.Equal(new Vector3(3, 10, 4), Camera.main.transform.position);
			Assert.True(Part(map, "S1F1", "m_progressPanel").activeSelf);
			// The first active entry of m_earnedStarsNumber is at index 2, which matches the 2
			// stars passed to SetLevelCompleted.
			Assert.Equal(2, Array.FindIndex(SceneContent.Get<GameObject[]>(Level(map, "S1F1"), "m_earnedStarsNumber"), stars => stars.activeSelf));
			Assert.False(Part(map, "S1F2", "m_lock").activeSelf);
			Assert.True(SGFOWManager.Instance.IsRevealed(Level(map, "S1F2").transform.position));

			// Input is now free, and a 200-pixel drag to the left moves the camera 2 units along
			// +x. The saved position goes from x = 3 to x = 5.
			game.Run("drag 640 360 440 360", "press GameScene_WorldMap.GoToMainMenu", "wait 2");
			Assert.Equal(new Vector3(5, 10, 4), levels.GetCameraPosition());
			// Indented lines in the screen dump are nested content, so the last non-empty
			// unindented line names the topmost screen.
			Assert.Equal("UIScreen_MainMenu", game.Screen().Split('\n').Last(l => l.Length > 0 && l[0] != ' '));
			Assert.False(GameScene_WorldMap.IsHUDShown());
		}
	}

	[Fact]
	public void ThePremiumRewardAndThenTheGameCompletedNoticeShowOnce()
	{
		using (TestGame game = new TestGame())
		{
			GameData data = GameData.GetInstance();
			data.CreateNewProfile("Bob");
			// Level 5, the premium key and the completed S6I11 set up both notices. They show in
			// this order: premium first, then game completed.
			data.GetPlayerData().SetLevel(5);
			data.HasPremiumKey = true;
			foreach (string id in new[] { "S1F1", "S1F1_2", "S6I11" })
				data.LevelData.SetLevelCompleted(id);
			NoTutorialsOrDialogs();
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			Assert.Contains("POPUP_PREMIUM_KEY_PURCHASED_TITLE", game.Screen());
			game.Run("press Popup_Simple.PressPositiveButton", "wait 1");
			Assert.Contains("POPUP_GAME_COMPLETED_TITLE", game.Screen());
			Assert.True(data.GetPlayerData().IsGameCompleted);
			game.Run("press Popup_Simple.PressPositiveButton");
			// Reloading the map shows no Popup_Simple, so each notice shows once per profile.
			Enter(game);
			Assert.DoesNotContain("Popup_Simple", game.Screen());
		}
	}

	[Fact]
	public void TappingTheSwampGateTravelsThereThroughTheLoadingScreen()
	{
		using (TestGame game = new TestGame())
		{
			GateOpen(game);
			// This is the swamp gate's screen point from the class summary. The gate opens a
			// confirm popup first, not the travel itself.
			game.Run("click 1140 160", "wait 1");
			Assert.Contains("m_title: GATE_TO_NEXT_REGION_ENTER_TITLE", game.Screen());
			game.Run("press Popup_Simple.PressPositiveButton", "wait 3");
			Assert.Contains("UIScreen_Loading", game.Screen());
			// The pause freezes the game so the dump shows the swamp scene as the first line.
			game.Run("press UIScreen_Loading.OnClickScreen", "wait 1", "pause");
			Assert.StartsWith("Scene_Swamp", game.Screen());
			// A second launch on the same data folder opens on the swamp, so the chosen world is
			// saved to disk.
			using (TestGame again = game.Restart())
				Assert.StartsWith("Scene_Swamp", again.Screen());
		}
	}

	[Fact]
	public void EachMapShowsItsGateOnceTheNextRegionIsOpen()
	{
		using (TestGame game = new TestGame())
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			GameDataLevel levels = GameData.GetInstance().LevelData;
			NoTutorialsOrDialogs();
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			levels.UnlockLevel("S2S1");
			// Each row gives a map scene, its gate field, and the level whose completion shows
			// that gate. S2S1 is unlocked once before the loop.
			foreach (string[] gate in new[] { new[] { "Scene_Forest", "m_gateSwamp", "S1F7A" }, new[] { "Scene_Swamp", "m_gate", "S4EF1" },
				new[] { "Scene_ElvenForest", "m_gate", "S5DF1" }, new[] { "Scene_DeadForest", "m_gate", "S6I1" } })
			{
				// Entering each world first shows its gate hidden. Completing the level and
				// reloading the same world then shows it.
				Enter(game, gate[0]);
				Assert.False(SceneContent.Get<GameObject>(TestLevel.Scene<GameScene_WorldMap>(gate[0]), gate[1]).activeSelf);
				levels.UnlockLevel(gate[2]);
				levels.SetLevelCompleted(gate[2]);
				Enter(game);
				Assert.True(SceneContent.Get<GameObject>(TestLevel.Scene<GameScene_WorldMap>(gate[0]), gate[1]).activeSelf);
			}
		}
	}

	[Fact]
	public void MapInputIsBlockedWithoutProfileBeforeS1F2UntilDialog9UnderMenusAndShopsAndInTutorials()
	{
		using (TestGame game = new TestGame())
		{
			CameraMovement camera = Camera.main.GetComponent<CameraMovement>();
			// Input is switched off and back on, so the camera's state reflects the conditions at
			// that moment and not an earlier call.
			Func<bool> freed = () =>
			{
				GameScene_WorldMap.SetMapInputEnabled(false);
				GameScene_WorldMap.SetMapInputEnabled(true);
				return camera.IsEnabled();
			};
			// The menu is hidden first because a shown menu blocks input by itself, as the later
			// ShowMenu check proves.
			GameSceneManager.GetInstance().HideMenu();
			Assert.False(freed());
			GameData.GetInstance().CreateNewProfile("Bob");
			Assert.False(freed());
			GameData.GetInstance().LevelData.UnlockLevel("S1F2");
			Assert.False(freed());
			InterventionManager.GetInstance().SetInterventionCompleted("forest1_dialog9_seq");
			Assert.True(freed());
			TutorialManager.GetInstance().StartTutorial("tutorial1_forest1_enter_village1");
			Assert.False(freed());
			TutorialManager.GetInstance().IsEnabled = false;
			// Switching tutorials off frees input again even though the started tutorial was never
			// finished.
			Assert.True(freed());
			GameSceneManager.GetInstance().ShowMenu();
			Assert.False(freed());
			GameSceneManager.GetInstance().HideMenu();
			GameSceneManager.GetInstance().ShowPopup("UIScreen_ShopWeapons");
			Assert.False(freed());
		}
	}

	[Fact]
	public void TappingAnOpenLevelPreviewsItAndEnterLevelLoadsItsGameplay()
	{
		using (TestGame game = Start(out GameScene_WorldMap map))
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			// (340, 660) is the locked S1F2, so no preview opens. (140, 660) is the open S1F1.
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 3", "click 340 660", "wait 1");
			Assert.DoesNotContain("Popup_LevelPreview", game.Screen());
			game.Run("click 140 660", "wait 1");
			Assert.Contains("m_title: LEVEL_S1F1", game.Screen());
			Assert.Contains("reward0: 10", game.Screen());
			// Hard is not open on a new profile, so SelectHard leaves Normal as the difficulty the
			// level loads with.
			game.Run("press Popup_LevelPreview.SelectHard", "press Popup_LevelPreview.EnterLevel", "wait 3");
			Assert.StartsWith("Gameplay_Base", game.Screen());
			Assert.Equal(EDifficulty.Normal, GameManager.GetSelectedLevelDifficulty());
			Assert.Equal("S1F1", GameManager.GetInstance().GetSelectedLevelDef().GetID());
		}
	}

	[Fact]
	public void ThePreviewSelectsTheHardestOpenDifficultyAndShowsTheBossRewardUntilTheBossIsBeaten()
	{
		using (TestGame game = new TestGame())
		{
			Popup_LevelPreview.LevelDifficulty[] rows = PreviewRows();
			GameData.GetInstance().CreateNewProfile("Bob");
			GameDataLevel levels = GameData.GetInstance().LevelData;
			var boss = (LevelDef)Resources.Load("Levels/S1F7A", typeof(LevelDef));
			// The index of the row whose m_selection is active.
			Func<int> selected = () => Array.FindIndex(rows, r => SceneContent.Get<GameObject>(r, "m_selection").activeSelf);
			levels.UnlockLevel("S1F7A");
			GameSceneManager.GetInstance().ShowPopup("Popup_LevelPreview", boss);
			// While the boss is unbeaten, row 0 pays 34. After SetLevelCompleted it pays 14, so
			// the 20 of the boss reward is gone.
			Assert.Contains("reward0: 34", game.Screen());
			game.Run("press Popup_LevelPreview.SelectHard");
			Assert.Equal(0, selected());
			game.Run("press Popup_LevelPreview.Close");

			levels.SetLevelCompleted("S1F7A", 2);
			levels.UnlockLevel("S1F7A", 2);
			levels.UnlockLevel("S1F7A", 3);
			GameSceneManager.GetInstance().ShowPopup("Popup_LevelPreview", boss);
			Assert.Contains("reward0: 14", game.Screen());
			Assert.Contains("reward2: 24", game.Screen());
			Assert.Equal(2, selected());
			// Row 0 shows the 2 stars earned by SetLevelCompleted("S1F7A", 2).
			Assert.Equal(2, SceneContent.Get<UIStar[]>(rows[0], "m_stars").Count(star => SceneContent.Get<GameObject>(star, "m_star").activeSelf));
			game.Run("press Popup_LevelPreview.SelectHard");
			Assert.Equal(1, selected());
		}
	}

	[Fact]
	public void OnlyAPressReleasedNearWhereItBeganIsATap()
	{
		using (TestGame game = new TestGame())
		{
			GateOpen(game);
			// A 6-pixel release on the gate is not a tap. A 6-pixel release on a level is, while
			// 60 pixels is not. On the gate, 4 pixels is.
			game.Run("drag 1140 160 1146 160", "wait 1");
			Assert.DoesNotContain("Popup_Simple", game.Screen());
			game.Run("drag 140 660 200 660", "wait 1");
			Assert.DoesNotContain("Popup_LevelPreview", game.Screen());
			game.Run("drag 140 660 146 660", "wait 1");
			Assert.Contains("Popup_LevelPreview", game.Screen());
			game.Run("press Popup_LevelPreview.Close", "drag 1140 160 1144 160", "wait 1");
			Assert.Contains("Popup_Simple", game.Screen());
		}
	}

	[Fact]
	public void TheTopBarCountsExperiencePastOneLevelWithinTheNextOne()
	{
		using (var game = new TestGame())
		{
			TestLevel.Profile(game);
			UITopBar bar = UIScreen.GetTopBar();
			// Level 1 needs 44 and level 2 needs 93: 100 ends at level 2 with 56.
			bar.UpdateExperience(100);
			// The wait lets the bar apply the new experience before its fields are read.
			game.Wait(1);
			Assert.Equal(2, SceneContent.Get<int>(bar, "m_currentLevel"));
			// 56 / 93 is about 0.602, and the comparison is to 3 decimal places.
			Assert.Equal(56f / 93, SceneContent.Get<UISlider>(bar, "m_expBar").value, 3);
		}
	}
}
