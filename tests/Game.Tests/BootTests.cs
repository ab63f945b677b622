/*
 * Boots the game through TestGame and checks the scenes it shows and the data it keeps. Each step
 * is a text command given to Run: "press" takes a class and method name and an optional argument,
 * and "wait" takes a number. Screen() returns the shown scenes as text. The persistence tests
 * create profiles and save in one TestGame, then start a second TestGame on the same DataDir so
 * that its boot reads those files back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class BootTests
{
	[Fact]
	public void LaunchShowsTheMainMenuOverTheWorldMap()
	{
		using (var game = new TestGame())
		{
			// Lines without leading space are the top-level scenes, and comparing the exact array
			// means a fresh launch shows only these two, in this order.
			string[] scenes = game.Screen().Split('\n').Where(l => l.Length > 0 && l[0] != ' ').Select(l => l.Trim()).ToArray();
			Assert.Equal(new[] { "Scene_Forest", "UIScreen_MainMenu" }, scenes);
			Assert.True(GameData.GetInstance().IsFirstTimePlayer());
		}
	}

	[Fact]
	public void LoadingScreenShowsATipAndWaitsForATap()
	{
		using (var game = new TestGame())
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			game.Run("press GameSceneManager.GoToWorldScene", "wait 3");
			Assert.Contains("UIScreen_Loading", game.Screen());
			Assert.Contains("m_continueLabel", game.Screen());
			// Tapping the loading screen dismisses it, and after a short wait the world map is
			// what remains.
			game.Run("press UIScreen_Loading.OnClickScreen", "wait 1");
			Assert.DoesNotContain("UIScreen_Loading", game.Screen());
			Assert.Contains("Scene_Forest", game.Screen());
		}
	}

	[Fact]
	public void ASavedProfileIsReadBackByTheNextStart()
	{
		string dir;
		using (var game = new TestGame())
		{
			dir = game.DataDir;
			GameData.GetInstance().CreateNewProfile("Bob");
			GameData.GetInstance().GetPlayerData().AddCurrency(ECurrencyType.SoftCurrency, 123);
			GameData.GetInstance().SaveGame();
			Assert.True(File.Exists(Path.Combine(dir, "save_main.dat")));
		}
		// This game starts on the first game's DataDir, so the profile, name and currency checked
		// below must be read back from what the first game saved there.
		using (var game = new TestGame(dir))
		{
			GameData data = GameData.GetInstance();
			Assert.False(data.IsFirstTimePlayer());
			Assert.Equal("Bob", data.GetCurrentProfile().PlayerName);
			Assert.Equal(123, data.GetPlayerData().GetCurrency(ECurrencyType.SoftCurrency));
		}
	}
}

public class BootRuleTests
{
	[Fact]
	public void SaveFileReadsBackEveryKindOfValueItsCallersWrite()
	{
		using (var game = new TestGame(boot: false))
		{
			// With boot: false the test sets the data path to DataDir itself, so the save file
			// lands in the test's own folder.
			UnityEngine.Engine.PersistentDataPath = game.DataDir;
			var when = new System.DateTime(2020, 5, 6, 7, 8, 9);
			var file = new SGSaveFile("round_trip");
			file.StartWrite();
			file.Write("int", 7);
			file.Write("bool", true);
			file.Write("float", 1.5f);
			file.Write("string", "text");
			file.Write("vector", new UnityEngine.Vector3(1, 2, 3));
			file.Write<int>("array", new[] { -1, 0, 3 });
			file.Write<string, int>("ints", new Dictionary<string, int> { { "bow", 2 } });
			file.Write<string, bool>("bools", new Dictionary<string, bool> { { "seq", true } });
			file.WriteDateTime("date", when);
			file.EndWrite();

			// A new SGSaveFile with the same name reads back what the first one wrote before
			// EndWrite.
			file = new SGSaveFile("round_trip");
			file.StartRead();
			Assert.Equal(7, file.Read<int>("int"));
			Assert.True(file.Read("bool", false));
			Assert.Equal(1.5f, file.Read<float>("float"));
			Assert.Equal("text", file.Read<string>("string"));
			Assert.Equal(new UnityEngine.Vector3(1, 2, 3), file.Read<UnityEngine.Vector3>("vector"));
			Assert.Equal(new[] { -1, 0, 3 }, file.ReadArray<int>("array", null));
			Assert.Equal(2, file.ReadDictionary<string, int>("ints", null)["bow"]);
			Assert.True(file.ReadDictionary<string, bool>("bools", null)["seq"]);
			Assert.Equal(when, file.ReadDateTime("date", System.DateTime.MinValue));
			// A key that was never written returns the given default, here 9.
			Assert.Equal(9, file.Read("missing", 9));
			file.EndRead();
		}
	}

	[Fact]
	public void SceneManagerKeepsTheScreenMenuAndPopupState()
	{
		using (var game = new TestGame())
		{
			GameSceneManager scenes = GameSceneManager.GetInstance();
			Assert.True(scenes.IsScreenActive("Scene_Forest"));
			Assert.True(scenes.IsMainMenuActive());
			Assert.False(scenes.IsAnyPopUpActive());

			// The word after the method name is its argument, the popup to open.
			game.Run("press GameSceneManager.ShowPopup Popup_Settings");
			Assert.True(scenes.IsPopUpActive("Popup_Settings"));
			Assert.True(scenes.IsAnyPopUpActive());
			game.Run("press GameSceneManager.ClosePopup");
			Assert.False(scenes.IsAnyPopUpActive());

			game.Run("press GameSceneManager.HideMenu");
			Assert.False(scenes.IsMainMenuActive());
			Assert.True(scenes.IsScreenActive("Scene_Forest"));

			GameData.GetInstance().CreateNewProfile("Bob");
			game.Run("press GameSceneManager.GoToWorldScene");
			// There is no wait step here, so the loading screen is already active right after the
			// call.
			Assert.True(scenes.IsLoadingScreenActive());
		}
	}

	[Fact]
	public void LoadingMainDataDropsADuplicateProfileAndAStrayFileAndTakesTheFirstAsCurrent()
	{
		string dir;
		using (var game = new TestGame())
		{
			dir = game.DataDir;
			GameData.GetInstance().CreateNewProfile("Ann");
			GameData.GetInstance().CreateNewProfile("Bob");
			GameData.GetInstance().SaveGame();

			// A third entry repeats the first one's save file under another name.
			var main = new SGSaveFile("save_main");
			main.StartRead();
			var copy = new GameDataProfile("Copy");
			copy.SaveFileName = main.Read<string>("GameData.Profile0.SaveFileName");
			main.EndRead();
			// This writes the copy as entry Profile2 and raises ProfilesCount to 3, so the next
			// boot sees three listed entries.
			main.StartWrite();
			copy.Save(main, null, "GameData.Profile2", false);
			main.Write("GameData.ProfilesCount", 3);
			main.EndWrite();
			// A .dat file without a player's keys is no profile.
			File.WriteAllText(Path.Combine(dir, "notes.dat"), "{\"note\": 1}");
		}
		using (var game = new TestGame(dir))
		{
			GameData data = GameData.GetInstance();
			// Two of the three listed entries survive; Copy, which shares profile 0's file, is the
			// one left out.
			Assert.Equal(2, data.GetProfilesCount());
			Assert.Same(data.GetProfile(0), data.GetCurrentProfile());
			Assert.DoesNotContain("Copy", new[] { data.GetProfile(0).PlayerName, data.GetProfile(1).PlayerName });
		}
	}
}
