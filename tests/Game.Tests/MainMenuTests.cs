/*
 * Drives the main menu, the profile popups, settings, achievements, credits and the reward popup
 * through TestGame scripts. The tests then check scene objects, the text dump of the screen and
 * the JSON save files in the game's data directory. Captured swaps Console.Out so a test can read
 * what the game logs for platform actions such as cloud deletion, sign-in and opening URLs. The
 * helpers are internal static, and MainMenuRuleTests also uses Saved. MainMenuRuleTests calls
 * GameData and the achievements manager directly, without pressing any UI.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MainMenuTests
{
	internal static T Shown<T>() where T : Component
	{
		// Returns an active instance of T, or null when none is shown. Tests use it where only one
		// is expected.
		return Object.FindObjectOfType<T>();
	}

	internal static bool ButtonsShown()
	{
		// The menu buttons count as shown while the private m_buttonsContent object is active, and
		// the tests expect it to be inactive while a popup covers them.
		return SceneContent.Get<GameObject>(Shown<UIScreen_MainMenu>(), "m_buttonsContent").activeSelf;
	}

	internal static JObject Saved(TestGame game, string file)
	{
		// Save files sit in game.DataDir as name plus .dat. They are flat JSON objects keyed by
		// dotted paths such as GameData.Profile0.PlayerName.
		return JObject.Parse(File.ReadAllText(Path.Combine(game.DataDir, file + ".dat")));
	}

	internal static string Captured(Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		// Console.Out is restored in finally, so a failing action does not leave later output
		// going to the buffer.
		try { action(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>
	/// Two saved profiles, Ann then Bob.
	/// </summary>
	internal static TestGame TwoProfiles()
	{
		var game = new TestGame();
		foreach (string name in new[] { "Ann", "Bob" })
			GameData.GetInstance().CreateNewProfile(name);
		// The caller owns the returned game and disposes it through its using block.
		return game;
	}

	[Fact]
	public void PlayAsAFirstTimePlayerCreatesTheTypedProfileAndGoesToTheMap()
	{
		using (var game = new TestGame())
		{
			game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 2");
			// For a first-time player, Play opens profile creation and hides the menu buttons.
			Assert.False(ButtonsShown());
			// The rest of the command after set_value is passed as its argument, so a name with a
			// space can be typed.
			game.Run("press UIInput.set_value Cid Two");
			Assert.Contains("m_playerNameLabel: Cid Two", game.Screen());

			game.Run("press Popup_CreateNewProfile.CreateNewProfile", "press Popup_CreateNewProfile.PressPositiveButton", "wait 3", "pause");
			GameData data = GameData.GetInstance();
			Assert.False(GameSceneManager.GetInstance().IsMainMenuActive());
			Assert.True(GameScene_WorldMap.IsHUDShown());
			Assert.Equal("Cid Two", data.GetPlayerData().PlayerName);
			// The save name is the typed name with its space turned into an underscore, followed
			// by six two-digit fields.
			Assert.Matches(@"^Cid_Two_\d\d-\d\d-\d\d_\d\d-\d\d-\d\d$", data.GetCurrentProfile().SaveFileName);
			Assert.Equal(1, data.GetPlayerData().GetLevel());
			Assert.Equal(Inventory.DEFAULT_BOW_ID, data.GetInventory().GetEquippedWeapon().ID);
			JObject file = Saved(game, data.GetCurrentProfile().SaveFileName);
			// Among all saved sub-level arrays, only the first level's holds any value other than
			// -1.
			Assert.Equal(new[] { "GameDataLevel.LevelData.S1F1.Sublevels" },
				file.Properties().Where(p => p.Name.EndsWith(".Sublevels") && p.Value.Any(v => (int)v != -1)).Select(p => p.Name));
			// The main save lists the new profile as Profile0.
			Assert.Equal("Cid Two", (string)Saved(game, "save_main")["GameData.Profile0.PlayerName"]);
		}
	}

	[Fact]
	public void PlayAsAReturningPlayerClosesTheMenuOverTheMapWithTheProfilesTopBar()
	{
		using (var first = new TestGame())
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			GameData.GetInstance().GetPlayerData().AddCurrency(ECurrencyType.SoftCurrency, 120);
			// The first game saves a profile holding 120 soft currency, so the restarted game
			// treats the player as returning.
			GameData.GetInstance().SaveGame();
			using (TestGame game = first.Restart())
			{
				// For a returning player, Play keeps the menu up for at least half a second and
				// then closes it over the map.
				game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 0.5");
				Assert.True(GameSceneManager.GetInstance().IsMainMenuActive());
				game.Run("wait 2");
				Assert.False(GameSceneManager.GetInstance().IsMainMenuActive());
				Assert.True(GameScene_WorldMap.IsHUDShown());
				// Carriage returns are removed so the multi-line prefix matches whatever line
				// ending the dump uses.
				Assert.StartsWith("Scene_Forest\n  m_softCurrencyLabel: 120\n  m_hardCurrencyLabel: 0\n  m_nameLabel: Bob\n", game.Screen().Replace("\r", ""));
				game.Run("press UITopBar.OpenSettings");
				Assert.True(GameSceneManager.GetInstance().IsPopUpActive("Popup_Settings"));
			}
		}
	}

	[Fact]
	public void CancellingProfileCreationByButtonOrBackKeyBringsTheMenuButtonsBack()
	{
		using (var game = new TestGame())
		{
			// Both ways of cancelling run in turn in the same game. Each must leave no popup,
			// bring the buttons back and create no profile.
			foreach (string cancel in new[] { "press Popup_CreateNewProfile.PressNegativeButton", "press GameSceneManager.KeyBack" })
			{
				game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 2", cancel);
				Assert.False(GameSceneManager.GetInstance().IsAnyPopUpActive());
				Assert.True(ButtonsShown());
				Assert.True(GameData.GetInstance().IsFirstTimePlayer());
			}
		}
	}

	[Fact]
	public void ProfilesPopupListsTheProfilesCreatesFromTheListAndSwitches()
	{
		using (TestGame game = TwoProfiles())
		{
			game.Run("press UIScreen_MainMenu.ShowProfiles", "wait 2");
			UIProfile[] tiles = Object.FindObjectsOfType<UIProfile>();
			Assert.Equal(new[] { "Bob", "Ann" }, tiles.Select(t => t.GetProfileData().PlayerName));
			// The level label shows its localisation key, and the time stamp is matched as two-,
			// two- and four-digit fields.
			Assert.Matches(@"m_playerName: Bob\s+m_playerLevel: PLAYER_LEVEL\s+m_timeStamp: \d\d-\d\d-\d{4}\s+m_playerName: Ann", game.Screen());
			// Bob is current: his tile has no delete button.
			Assert.Equal(new[] { false, true }, tiles.Select(t => SceneContent.Get<UIButton>(t, "m_deleteButton").gameObject.activeSelf));

			// Cancelling a creation started from the list returns to the list and adds no profile.
			game.Run("press Popup_Profiles.CreateNewProfile", "press Popup_CreateNewProfile.PressNegativeButton");
			Assert.True(GameSceneManager.GetInstance().IsPopUpActive("Popup_Profiles"));
			Assert.Equal(2, GameData.GetInstance().GetProfilesCount());

			// The current profile's level is set to 3 just before switching. The saved
			// CurrentProfile then shows 1, the selected profile's own level.
			GameData.GetInstance().GetPlayerData().SetLevel(3);
			game.Run("press Popup_Profiles.SelectProfile 1");
			Assert.Equal("Ann", GameData.GetInstance().GetPlayerData().PlayerName);
			// Ann keeps her own level, not Bob's.
			Assert.Equal(1, (int)Saved(game, "save_main")["GameData.CurrentProfile.PlayerLevel"]);
			Assert.False(GameSceneManager.GetInstance().IsMainMenuActive());
			// Selecting a profile leaves the menu through the loading screen.
			Assert.True(GameSceneManager.GetInstance().IsLoadingScreenActive());
			Assert.Equal("Ann", (string)Saved(game, "save_main")["GameData.CurrentProfile.PlayerName"]);
		}
	}

	[Fact]
	public void CreatingFromTheProfilesListGoesToTheNewProfilesWorld()
	{
		using (TestGame game = TwoProfiles())
		{
			// Creating from the list goes through the same creation popup, confirmed here without
			// typing a name, and then through the loading screen to the map.
			game.Run("press UIScreen_MainMenu.ShowProfiles", "wait 2", "press Popup_Profiles.CreateNewProfile",
				"press Popup_CreateNewProfile.CreateNewProfile", "press Popup_CreateNewProfile.PressPositiveButton");
			Assert.Equal(3, GameData.GetInstance().GetProfilesCount());
			Assert.False(GameSceneManager.GetInstance().IsMainMenuActive());
			Assert.True(GameSceneManager.GetInstance().IsLoadingScreenActive());
			game.Run("wait 3", "press UIScreen_Loading.OnClickScreen", "wait 2");
			Assert.True(GameScene_WorldMap.IsHUDShown());
		}
	}

	[Fact]
	public void DeletingAProfileRemovesItsTileEntryAndFile()
	{
		using (TestGame game = TwoProfiles())
		{
			// The file name is read before deletion so the file and the log line can be checked
			// afterwards.
			string annFile = GameData.GetInstance().GetProfile(1).SaveFileName;
			// DisplayDeleteWarning takes the tile index and only shows a confirmation popup; the
			// positive button does the deleting.
			game.Run("press UIScreen_MainMenu.ShowProfiles", "wait 2", "press Popup_Profiles.DisplayDeleteWarning 1");
			Assert.Contains("Popup_Simple\n  m_title: POPUP_DELETE_PROFILE_TITLE", game.Screen().Replace("\r", ""));
			string log = Captured(() => game.Run("press Popup_Simple.PressPositiveButton", "wait 1"));
			// The deletion logs a cloud-save delete for that file name, read here from the console
			// capture.
			Assert.Contains("delete cloud save " + annFile, log);
			Assert.Equal(new[] { "Bob" }, Object.FindObjectsOfType<UIProfile>().Select(t => t.GetProfileData().PlayerName));
			Assert.Equal(1, GameData.GetInstance().GetProfilesCount());
			// The local file is gone, and save_main is rewritten with one profile, now at index 0.
			Assert.False(File.Exists(Path.Combine(game.DataDir, annFile + ".dat")));
			JObject main = Saved(game, "save_main");
			Assert.Equal(1, (int)main["GameData.ProfilesCount"]);
			Assert.Equal("Bob", (string)main["GameData.Profile0.PlayerName"]);
		}
	}

	[Fact]
	public void SettingsReachTheAudioAndLanguageAndAreReadBackNextStart()
	{
		using (var game = new TestGame())
		{
			game.Run("press UIScreen_MainMenu.OpenSettings");
			var popup = Shown<Popup_Settings>();
			SceneContent.Get<UISlider>(popup, "m_musicSlider").value = 0.4f;
			SceneContent.Get<UISlider>(popup, "m_sfxSlider").value = 0.6f;
			SceneContent.Get<UIPopupList>(popup, "m_languagePopup").value = "Deutsch";
			// The values are set on the widgets directly, and each change handler is then pressed
			// to apply them.
			game.Run("press Popup_Settings.OnMusicSliderValueChange", "press Popup_Settings.OnSfxSliderValueChange",
				"press Popup_Settings.OnLanguageChanged", "press Popup_Settings.ToggleMusic");
			Assert.Equal(SystemLanguage.German, SGLocalisation.GetLanguage());
			Assert.Contains("m_languageLabel: Deutsch", game.Screen());
			// Music volume reaches MasterAudio's playlist volume, while effects volume reaches
			// both MasterAudio's master level and NGUI's sound volume. ToggleMusic mutes the
			// playlists.
			Assert.True(GameSettings.IsMusicMuted() && MasterAudio.PlaylistsMuted);
			Assert.Equal(0.4f, MasterAudio.PlaylistMasterVolume);
			Assert.Equal(0.6f, MasterAudio.MasterVolumeLevel);
			Assert.Equal(0.6f, NGUITools.soundVolume);
			// A slider under half a percent mutes the effects, and its volume does not reach them.
			SceneContent.Get<UISlider>(popup, "m_sfxSlider").value = 0.004f;
			game.Run("press Popup_Settings.OnSfxSliderValueChange");
			Assert.True(GameSettings.IsSfxMuted());
			Assert.Equal(new[] { 0f, 0f }, new[] { MasterAudio.MasterVolumeLevel, NGUITools.soundVolume });
			SceneContent.Get<UISlider>(popup, "m_sfxSlider").value = 0.6f;
			game.Run("press Popup_Settings.OnSfxSliderValueChange");
			// Once the slider is back at 0.6, ToggleSfx leaves the effects muted, with 0 on both
			// levels and IsSfxMuted true in save_main.
			game.Run("press Popup_Settings.ToggleSfx");
			Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
			Assert.Equal(0f, NGUITools.soundVolume);
			Assert.True((bool)Saved(game, "save_main")["GameDataSettings.IsSfxMuted"]);
			game.Run("press Popup_Settings.Close");

			using (TestGame next = game.Restart())
			{
				// On the next start both mutes are read back, and the slider volumes 0.4 and 0.6
				// are kept even though MasterAudio's level is 0.
				Assert.True(GameSettings.IsMusicMuted() && GameSettings.IsSfxMuted() && MasterAudio.PlaylistsMuted);
				Assert.Equal(0.4f, GameSettings.GetMusicVolume());
				Assert.Equal(0.6f, GameSettings.GetSfxVolume());
				Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
				// Unmuting gives back the kept volumes.
				next.Run("press UIScreen_MainMenu.OpenSettings", "press Popup_Settings.ToggleMusic", "press Popup_Settings.ToggleSfx");
				Assert.Equal(0.4f, SceneContent.Get<UISlider>(Shown<Popup_Settings>(), "m_musicSlider").value);
				Assert.False(MasterAudio.PlaylistsMuted);
				Assert.Equal(0.6f, MasterAudio.MasterVolumeLevel);
			}
		}
	}

	[Fact]
	public void AchievementsScreenShowsARowPerAchievementWithItsProgress()
	{
		using (var game = new TestGame())
		{
			SGAchievementsManager achievements = SGAchievementsManager.Instance;
			// Progress is added before the screen opens: 30 towards a counter whose total is 100,
			// and 1 to an achievement that completes at once.
			achievements.IncrementProgress("kill_total1", 30);
			achievements.IncrementProgress("buy_first_bow", 1);
			game.Run("press UIScreen_MainMenu.GoToAchievements", "wait 2");
			UIAchievement[] rows = Object.FindObjectsOfType<UIAchievement>();
			Assert.Equal(achievements.GetAchievementsCount(), rows.Length);
			Assert.True(rows.Length > 70);
			string screen = game.Screen();
			// The counter shows completed achievements over the total, and the total equals the
			// number of rows.
			Assert.Contains("m_counter: 1/" + rows.Length, screen);
			// Titles and descriptions show localisation keys, and progress is shown as count over
			// total.
			Assert.Contains("m_title: ACH_KILL_TOTAL1_TITLE\n  m_description: ACH_KILL_TOTAL1_DESC\n  m_progressLabel: 30/100", screen.Replace("\r", ""));
			// Finds a row by its achievement's ID and returns its sprite name. The completed
			// achievement shows unlocked, and the partly done counter shows locked.
			Func<string, string> sprite = id => SceneContent.Get<UISprite>(rows.First(r => SceneContent.Get<SGAchievement>(r, "m_achievement").GetDefinition().GetID() == id), "m_sprite").spriteName;
			Assert.Equal("achievement_unlocked", sprite("buy_first_bow"));
			Assert.Equal("achievement_locked", sprite("kill_total1"));

			// Opening the platform achievements logs an interactive sign-in.
			Assert.Contains("sign in (interactive True)", Captured(() => game.Run("press UIScreen_Achievements.OpenAchievements")));
			game.Run("press UIScreen_Achievements.Close", "wait 2");
			Assert.False(GameSceneManager.GetInstance().IsAnyPopUpActive());
			Assert.True(ButtonsShown());
		}
	}

	[Fact]
	public void CreditsScrollFromTheStartEachTimeAndCloseBackToTheMenu()
	{
		using (var game = new TestGame())
		{
			foreach (string close in new[] { "press UIScreen_Credits.GoBackToMainMenu", "press GameSceneManager.KeyBack" })
			{
				game.Run("press UIScreen_MainMenu.GoToCredits", "wait 1.5");
				Assert.True(GameSceneManager.GetInstance().IsPopUpActive("UIScreen_Credits"));
				TweenPosition scroll = Shown<UIScreen_Credits>().GetComponentInChildren<TweenPosition>();
				// After 1.5 s the scroll tween is between 0.3 and 0.6 on both visits, so the
				// second opening starts from the beginning again rather than continuing.
				Assert.InRange(scroll.tweenFactor, 0.3f, 0.6f);
				game.Run(close, "wait 2");
				Assert.False(GameSceneManager.GetInstance().IsAnyPopUpActive());
				Assert.True(ButtonsShown());
			}
		}
	}

	[Fact]
	public void SocialLinksOpenTheStudioPages()
	{
		using (var game = new TestGame())
		{
			string log = Captured(() => game.Run("press UIScreen_MainMenu.OpenTwitter", "press UIScreen_MainMenu.OpenFacebook"));
			// Only the number of URLs opened is checked: two, both over https.
			Assert.Equal(2, Regex.Matches(log, "open URL https://").Count);
		}
	}

	[Fact]
	public void RewardPopupShowsTheRewardAndRunsItsCallbackOnClose()
	{
		using (var game = new TestGame())
		{
			bool closed = false;
			GameSceneManager.GetInstance().ShowRewardPopup(ECurrencyType.HardCurrency, 5, "Gift", () => closed = true);
			Assert.Contains("Popup_ReceiveReward\n  m_title: Gift\n  m_message: POPUP_RECEIVE_REWARD_CRYSTALS", game.Screen().Replace("\r", ""));
			// The reward amount is held in a static field while the popup is up, and it reads 0
			// again after close, once the callback has run.
			Assert.Equal(5, Popup_ReceiveReward.CurrencyReward);
			game.Run("press Popup_ReceiveReward.Close");
			Assert.True(closed);
			Assert.Equal(0, Popup_ReceiveReward.CurrencyReward);
			Assert.False(GameSceneManager.GetInstance().IsAnyPopUpActive());
		}
	}
}

public class MainMenuRuleTests
{
	[Fact]
	public void ProfilesAreListedNewestFirstAndASelectedOneBecomesTheNewest()
	{
		using (var game = new TestGame())
		{
			GameData data = GameData.GetInstance();
			data.CreateNewProfile("Ann");
			data.CreateNewProfile("Bob");
			// A newly created profile goes to index 0. Selecting the older one moves it to 0 and
			// the other to 1.
			Assert.Equal("Bob", data.GetProfile(0).PlayerName);
			data.SelectProfile(data.GetProfile(1));
			Assert.Equal(new[] { "Ann", "Bob" }, new[] { data.GetProfile(0).PlayerName, data.GetProfile(1).PlayerName });
		}
	}

	[Fact]
	public void TheCurrentProfileCannotBeDeleted()
	{
		using (var game = new TestGame())
		{
			GameData data = GameData.GetInstance();
			data.CreateNewProfile("Bob");
			data.SaveGame();
			// Deleting the current profile is ignored: the count stays at 1 and its file remains.
			data.DeleteProfile(data.GetCurrentProfile());
			Assert.Equal(1, data.GetProfilesCount());
			Assert.True(File.Exists(Path.Combine(game.DataDir, data.GetCurrentProfile().SaveFileName + ".dat")));
		}
	}

	[Fact]
	public void AchievementCountersStopAtTheirCountAndSurviveSaveAndLoad()
	{
		using (var game = new TestGame())
		{
			SGAchievementsManager achievements = SGAchievementsManager.Instance;
			// Two steps of 60 stop at the counter's total of 100, and an unknown id is ignored
			// without an error.
			achievements.IncrementProgress("kill_total1", 60);
			achievements.IncrementProgress("kill_total1", 60);
			achievements.IncrementProgress("no_such_achievement", 1);
			var counter = (SGAchievementCounter)achievements.GetAchievement("kill_total1");
			Assert.Equal(100, counter.GetCurrentCount());
			Assert.True(counter.IsCompleted);
			achievements.IncrementProgress("kill_total2", 7);
			GameData.GetInstance().CreateNewProfile("Bob");
			GameData.GetInstance().SaveGame();
			// A partly done counter is saved in save_main under SGAchievements, its id and Count.
			Assert.Equal(7, (int)MainMenuTests.Saved(game, "save_main")["SGAchievements.kill_total2.Count"]);
			using (TestGame next = game.Restart())
			{
				Assert.Equal(100, ((SGAchievementCounter)SGAchievementsManager.Instance.GetAchievement("kill_total1")).GetCurrentCount());
				Assert.Equal(7, ((SGAchievementCounter)SGAchievementsManager.Instance.GetAchievement("kill_total2")).GetCurrentCount());
				// After a restart both counts come back, and only the full counter counts as
				// completed.
				Assert.Equal(1, SGAchievementsManager.Instance.GetCompletedAchievementsCount());
			}
		}
	}
}
