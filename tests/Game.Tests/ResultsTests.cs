using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultsTests
{
	static readonly string[] s_counts = { "CountKills", "CountGold", "CountExperience", "CountLevel", "CountBaseReward", "CountHealthReward", "DisplayTotalReward", "CountTotalReward" };

	/// <summary>
	/// Enters S1F1 with the results popup's stats wired as its scene would (each stat's scale tween ends in its count).
	/// </summary>
	static GameManager Enter(TestGame game, string level = "S1F1", EDifficulty difficulty = EDifficulty.Normal)
	{
		GameManager gm = TestLevel.Enter(game, level, difficulty);
		Popup_LevelResults popup = TestLevel.Scene<Popup_LevelResults>("Popup_LevelResults");
		GameObject[] stats = TestLevel.Get<GameObject[]>(popup, "m_stats");
		for (int i = 0; i < stats.Length; i++)
			stats[i].GetComponent<TweenScale>().SetOnFinished(new EventDelegate(popup, s_counts[i]));
		return gm;
	}

	/// <summary>
	/// Ends the level as GameManager does, with that share of health left.
	/// </summary>
	static void End(GameManager gm, bool won, float health)
	{
		TestLevel.Set(gm.GetPlayer(), "m_currentHealth", health * gm.GetPlayer().MaxHealth);
		typeof(GameManager).GetMethod("EndGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, new object[] { won });
	}

	static void Dump(TestGame game, string what)
	{
		var p = GameData.GetInstance().GetPlayerData();
		Console.WriteLine("=== " + what + " player " + p.GetCurrency(ECurrencyType.HardCurrency) + " " + p.GetCurrency(ECurrencyType.SoftCurrency) + " lvl " + p.GetLevel() + " xp " + p.GetExperience() + " stars " + GameData.GetInstance().LevelData.GetLevelEarnedStars("S1F1"));
		Popup_LevelResults popup = TestLevel.Scene<Popup_LevelResults>("Popup_LevelResults");
		foreach (string f in new[] { "m_restartButton", "m_continueButton", "m_videoAdButton" })
			Console.WriteLine(f + " " + TestLevel.Get<UIButton>(popup, f).gameObject.activeSelf);
		Console.WriteLine(game.Screen());
	}

	[Fact]
	public void Explore()
	{
		using (var game = new TestGame())
		{
			GameManager gm = Enter(game);
			GameData.GetInstance().LevelData.UnlockLevel("S1F3_2A");
			End(gm, false, 0f);
			game.Wait(20);
			Dump(game, "lost");
			Console.WriteLine(game.Run("press Popup_LevelResults.WatchRewardedVideo", "screen", "press Popup_Simple.PressPositiveButton", "screen"));
			Dump(game, "video");
			Console.WriteLine(game.Run("press Popup_Simple.PressPositiveButton", "wait 3", "screen"));
			game.Run("press UIScreen_Loading.OnClickScreen", "wait 1");
			Dump(game, "restarted");
			Console.WriteLine("health " + gm.GetPlayer().CurrentHealth + "/" + gm.GetPlayer().MaxHealth + " running " + gm.IsGameRunning());
		}
	}
}
