/*
 * Tests of the end-of-level results popup and the free rewards popup. Enter builds a profile, ends
 * its first tutorial and can change the level progress before the level loads. End sets the
 * player's remaining health share, ends the game through GameManager and waits for the results to
 * count up. Restart presses a button, waits out the loading screen and taps it. Assertions read
 * the popup's private fields through SceneContent, the rendered screen text and GameData.
 * `game.Restart()` reloads the save to check that the results were stored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests
{
	/// <summary>
	/// These properties are evaluated on every access, so they follow the new singletons after a
	/// scene load or a game restart.
	/// </summary>
	private static GameData Data { get { return GameData.GetInstance(); } }
	private static GameDataPlayer Player { get { return Data.GetPlayerData(); } }
	private static int Crystals { get { return Player.GetCurrency(ECurrencyType.HardCurrency); } }
	/// <summary>
	/// The results popup found in the scene by name; Shown and the test assertions read its fields.
	/// </summary>
	private static Popup_LevelResults Popup { get { return TestLevel.Scene<Popup_LevelResults>("Popup_LevelResults"); } }

	/// <summary>
	/// A profile whose first tutorial the village tap has ended, then the level entered.
	/// </summary>
	private static GameManager Enter(TestGame game, Action<GameDataLevel> progress = null)
	{
		TestLevel.Profile(game);
		TutorialManager.GetInstance().FinishCurrentTutorial();
		// Runs after the tutorial ends and before the level is entered, so the level sees the
		// changed progress, for example S1F3 marked completed.
		progress?.Invoke(Data.LevelData);
		return TestLevel.Enter(game);
	}

	/// <summary>
	/// The level ends as GameManager ends it, with that share of health left; the results count up.
	/// </summary>
	private static void End(TestGame game, bool won, float health = 1, float wait = 25)
	{
		GameManager gm = GameManager.GetInstance();
		// Writes the private health field directly as a share of the maximum, so health 0.6 with a
		// maximum of 100 leaves 60.
		SceneContent.Set(gm.GetPlayer(), "m_currentHealth", health * gm.GetPlayer().MaxHealth);
		gm.EndGame(won);
		// The default 25 seconds lets the count-up finish; a shorter wait leaves the popup
		// mid-count, with the continue button still hidden.
		game.Wait(wait);
	}

	/// <summary>
	/// The press that restarts; the gameplay scene is loaded anew.
	/// </summary>
	private static GameManager Restart(TestGame game, string press = "press Popup_LevelResults.RestartGame")
	{
		// The gameplay scene is reloaded, so the returned GameManager is the new instance and not
		// the one from before the press.
		game.Run(press, "wait 3.1", "press UIScreen_Loading.OnClickScreen");
		return GameManager.GetInstance();
	}

	private static bool Shown(string field)
	{
		// Checks the object's own active flag (activeSelf), not whether it is visible in the
		// hierarchy.
		return SceneContent.Get<Component>(Popup, field).gameObject.activeSelf;
	}

	[Fact]
	public void LevelWonByShootingEveryEnemyCountsPaysAndSaves()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game);
			TestLevel.KillAll(game);
			game.Wait(25);
			GameDataLevelResult result = Data.GetLevelResultData;
			string screen = game.Screen();
			// Five kills pay 25 gold, and the crystal reward total is 20.
			Assert.Equal(5, gm.GetNumberKilledEnemies());
			Assert.Contains("m_titleLabel: LEVEL_RESULT_VICTORY", screen);
			Assert.Contains("m_killsLabel: 5", screen);
			Assert.Contains("m_goldLabel: 25", screen);
			Assert.Contains("m_totalRewardLabel: " + result.RewardTotal, screen);
			Assert.Equal(20, result.RewardTotal);
			Assert.True(Shown("m_continueButton") && Shown("m_restartButton"));
			// Checks that the first EarnedStars star objects are lit; the remaining stars are not
			// checked.
			Assert.All(SceneContent.Get<UIStar[]>(Popup, "m_stars").Take(result.EarnedStars), s => Assert.True(SceneContent.Get<GameObject>(s, "m_star").activeSelf));
			Assert.True(TutorialManager.GetInstance().IsTutorialActive("Tutorial_Popup_LevelResults_Continue"));
			Assert.Equal(5, ((SGAchievementCounter)SGAchievementsManager.Instance.GetAchievement("kill_goblins_forest1")).GetCurrentCount());
			int crystals = Crystals, gold = Player.GetCurrency(ECurrencyType.SoftCurrency);
			Assert.True(crystals >= 10);
			Assert.Equal(25, gold);
			Assert.True(Data.LevelData.IsLevelCompleted("S1F1"));

			using (game.Restart())
			{
				Assert.Equal(crystals, Crystals);
				Assert.Equal(gold, Player.GetCurrency(ECurrencyType.SoftCurrency));
				Assert.Equal(result.EarnedStars, Data.LevelData.GetLevelEarnedStars("S1F1"));
				// Both the separate S1F1_2 level and difficulty 2 of S1F1 are unlocked by this
				// first win.
				Assert.True(Data.LevelData.IsLevelUnlocked("S1F1_2") && Data.LevelData.IsLevelUnlocked("S1F1", 2));
			}
		}
	}

	[Fact]
	public void ResultIsPaidOnceAndTheNextResultAgain()
	{
		using (var game = new TestGame())
		{
			Enter(game);
			End(game, true, 0.9f);
			int first = Data.GetLevelResultData.RewardTotal;
			// Showing the popup again replays the count-up without paying a second time, so the
			// crystals still equal the first total.
			game.Run("press GameSceneManager.ShowPopup Popup_LevelResults", "wait 25");
			Assert.Equal(first, Crystals);
			Restart(game);
			End(game, true, 0.6f);
			// The next result is paid on top of the first, so crystals equal the sum of both
			// reward totals.
			Assert.Equal(first + Data.GetLevelResultData.RewardTotal, Crystals);
			Assert.Equal(3, Data.LevelData.GetLevelEarnedStars("S1F1"));
		}
	}

	[Fact]
	public void LaterWinUnlocksOnlyTheNextDifficultyAndKeepsTheStars()
	{
		using (var game = new TestGame())
		{
			// S1F1 starts already completed with 3 stars, so this win is a replay.
			Enter(game, levels => levels.SetLevelCompleted("S1F1", 3));
			// Waiting only 1 second leaves the count-up running, which is why the continue button
			// is still hidden.
			End(game, true, 0.6f, 1);
			Assert.False(Shown("m_continueButton"));
			// With "screen" as its last command, Run returns the screen text; SkipStats jumps
			// straight to the final total and shows the continue button.
			Assert.Contains("m_totalRewardLabel: " + Data.GetLevelResultData.RewardTotal, game.Run("press Popup_LevelResults.SkipStats", "screen"));
			Assert.True(Shown("m_continueButton"));
			Assert.Equal(3, Data.LevelData.GetLevelEarnedStars("S1F1"));
			// A replay unlocks only difficulty 2 of the same level, not the S1F1_2 level.
			Assert.False(Data.LevelData.IsLevelUnlocked("S1F1_2"));
			Assert.True(Data.LevelData.IsLevelUnlocked("S1F1", 2));
			Assert.False(TutorialManager.GetInstance().IsTutorialActive());
		}
	}

	[Fact]
	public void LevelLostWhenTheCastleFallsRestartsThenContinuesToTheMap()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game);
			TestLevel.LetCastleFall(game);
			game.Wait(25);
			GameDataLevelResult result = Data.GetLevelResultData;
			Assert.Equal(0, gm.GetPlayer().CurrentHealth);
			Assert.False(result.GameSucceeded);
			// A loss stores neither stars nor a reward, and both are zero.
			Assert.Equal(0, result.EarnedStars + result.RewardTotal);
			Assert.False(Data.LevelData.IsLevelCompleted("S1F1"));
			Assert.Contains("m_titleLabel: LEVEL_RESULT_LOST", game.Screen());
			Assert.True(TutorialManager.GetInstance().IsTutorialActive("Tutorial_Popup_LevelResults_Restart"));
			Assert.Equal(0, Crystals);
			Assert.False(Data.LevelData.IsLevelUnlocked("S1F1_2"));

			gm = Restart(game);
			Assert.True(gm.IsGameRunning());
			// The restart reloads the level with full health.
			Assert.Equal(gm.GetPlayer().MaxHealth, gm.GetPlayer().CurrentHealth);
			End(game, true);
			game.Run("press Popup_LevelResults.Continue", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 1");
			Assert.StartsWith("Scene_Forest", game.Screen());
			// Once the map is loaded the gameplay singleton is gone.
			Assert.Null(GameManager.GetInstance());
		}
	}

	[Fact]
	public void EveryThirdPressShowsAnInterstitialOnceS1F3IsDone()
	{
		using (var game = new TestGame())
		{
			Enter(game, levels => levels.SetLevelCompleted("S1F3"));
			// Each pass loses the level and presses restart; only on the third press does the
			// results popup stay active.
			for (int press = 1; press <= 3; press++)
			{
				End(game, false);
				game.Run("press Popup_LevelResults.RestartGame");
				Assert.Equal(press == 3, Popup.gameObject.activeSelf);
				if (press < 3)
					Restart(game, "wait 0");
			}
			// On the third pass the popup is still open, so the helper presses restart again, and
			// the level then runs.
			Restart(game);
			Assert.True(GameManager.GetInstance().IsGameRunning());
		}
	}

	[Fact]
	public void VideoAfterWinPaysCrystals()
	{
		using (var game = new TestGame())
		{
			// Unlocking S1F3_2A makes the video button available on the results popup.
			Enter(game, levels => levels.UnlockLevel("S1F3_2A"));
			End(game, true);
			int total = Data.GetLevelResultData.RewardTotal;
			Assert.True(Shown("m_videoAdButton"));
			game.Run("press Popup_LevelResults.WatchRewardedVideo", "press Popup_Simple.PressPositiveButton");
			Assert.Contains("m_title: POPUP_REWARD_CRYSTALS_TITLE", game.Screen());
			game.Run("press Popup_Simple.PressPositiveButton", "wait 1");
			// The video adds the total divided by 1.8 and truncated, so a total of 20 ends at 20 +
			// 11 = 31 crystals.
			Assert.Equal(total + (int)(total / 1.8f), Crystals);
			// Each result allows only one video.
			Assert.False(Shown("m_videoAdButton"));
		}
	}

	[Fact]
	public void VideoAfterLossBoostsHealthAndRestarts()
	{
		using (var game = new TestGame())
		{
			Enter(game, levels => levels.UnlockLevel("S1F3_2A"));
			float health = GameManager.GetInstance().GetPlayer().MaxHealth;
			End(game, false);
			game.Run("press Popup_LevelResults.WatchRewardedVideo", "press Popup_Simple.PressPositiveButton");
			Assert.Contains("m_title: POPUP_REWARD_BLESSING_TITLE", game.Screen());
			// Pressing the confirmation's positive button itself starts the restart, so it is
			// passed to the helper as the press.
			GameManager gm = Restart(game, "press Popup_Simple.PressPositiveButton");
			// The boost is 20% of the old maximum, rounded up, so a maximum of 101 gives
			// ceil(20.2) = 21 and a new maximum of 122.
			int boost = Mathf.CeilToInt(health * 20 / 100);
			Assert.Equal(health + boost, gm.GetPlayer().MaxHealth);
			Assert.Equal(0, Crystals);
			Assert.True(gm.IsGameRunning());
		}
	}

	[Fact]
	public void FreeRewardsPayOnceAndHideTheirRows()
	{
		using (var game = new TestGame())
		{
			TestLevel.Profile(game);
			// With these levels unlocked, the four social rows show while the video and invite
			// rows stay hidden.
			foreach (string level in new[] { "S1F5A", "S1F6A", "S2S1" })
				Data.LevelData.UnlockLevel(level);
			game.Run("press GameSceneManager.ShowPopup Popup_Rewards");
			Popup_Rewards popup = TestLevel.Scene<Popup_Rewards>("Popup_Rewards");
			Func<string, bool> row = name => SceneContent.Get<GameObject>(popup, name).activeSelf;
			string screen = game.Screen();
			foreach (string label in new[] { "likeFBPage", "followTwitter", "tellFBFriend", "rateGame" })
				Assert.True(row("m_" + label));
			Assert.Contains("m_tellFBFriendRewardLabel: 2250", screen);
			Assert.Contains("m_rateGameRewardLabel: 3000", screen);
			Assert.False(row("m_watchVideo") || row("m_inviteFriends"));

			// The like pays 1500 soft currency at once.
			game.Run("press Popup_Rewards.FacebookLikeUs", "press Popup_Simple.PressPositiveButton");
			Assert.Equal(1500, Player.GetCurrency(ECurrencyType.SoftCurrency));
			// Returning focus to the app makes the game show the received-reward popup and hide
			// the like row.
			Engine.SendToAll("OnApplicationFocus", true);
			game.Wait(0.1f);
			Assert.Contains("Popup_ReceiveReward", game.Screen());
			Assert.False(row("m_likeFBPage"));
			game.Run("press Popup_ReceiveReward.Close", "press Popup_Rewards.RateGame", "press Popup_Simple.PressPositiveButton");
			game.Run("press Popup_Rewards.InviteFacebookFriends", "press Popup_Simple.PressPositiveButton");
			// The rate and invite presses raise the balance from 1500 to 4500.
			Assert.Equal(4500, Player.GetCurrency(ECurrencyType.SoftCurrency));

			Data.GetLevelResultData.GameSucceeded = false;
			// The video row needs a result that did not succeed and S1F3_2A unlocked.
			Data.LevelData.UnlockLevel("S1F3_2A");
			game.Run("press GameSceneManager.ClosePopup", "press GameSceneManager.ShowPopup Popup_Rewards");
			Assert.False(row("m_likeFBPage") || row("m_rateGame"));
			Assert.True(row("m_watchVideo"));
			game.Run("press Popup_Rewards.WatchRewardedVideo", "press Popup_Simple.PressPositiveButton");
			// The video pays half the furthest unlocked level's normal reward in crystals, using
			// integer division.
			Assert.Equal(Data.LevelData.GetFurthestUnlockedLevel().NormalReward / 2, Crystals);
			// Two closes are needed to reach the map before the rewards popup is opened again.
			game.Run("press GameSceneManager.ClosePopup", "press GameSceneManager.ClosePopup", "press GameSceneManager.ShowPopup Popup_Rewards");
			// After one payment the video row stays hidden.
			Assert.False(row("m_watchVideo"));

			using (game.Restart())
				Assert.True(Player.IsLikedFBPage && Data.HasRatedGame && Crystals > 0);
		}
	}
}
