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
		game.Run("press GameData.CreateNewProfile Bob", "wait 1");
		// The world map's first tutorial ends with the tap on the village, as MapLevel does.
		TutorialManager.GetInstance().FinishCurrentTutorial();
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
			GameData.GetInstance().GetLevelResultData.EarnedSoftCurrency = 120;
			GameData.GetInstance().GetLevelResultData.EarnedExperience = 60;
			End(gm, true, 0.6f);
			var tm = TutorialManager.GetInstance();
			Console.WriteLine("tm before: cur " + TestLevel.Get<TutorialDef>(tm, "m_currentTutorialEntry")?.GetTutorialID() + " enabled " + TestLevel.Get<bool>(tm, "m_isEnabled") + " seq " + (tm.GetTutorialSequence("tutorial2_forest1_continue") != null));
			game.Wait(25);
			Console.WriteLine("tm after: cur " + TestLevel.Get<TutorialDef>(tm, "m_currentTutorialEntry")?.GetTutorialID() + " enabled " + TestLevel.Get<bool>(tm, "m_isEnabled") + " seq " + (tm.GetTutorialSequence("tutorial2_forest1_continue") != null));
			Dump(game, "won");
			Console.WriteLine("tut " + TutorialManager.GetInstance().IsTutorialActive("Tutorial_Popup_LevelResults_Continue") + " " + TutorialManager.GetInstance().IsTutorialActive("Tutorial_Popup_LevelResults_Restart"));
			Console.WriteLine("bar " + TestLevel.Get<UISlider>(TestLevel.Scene<Popup_LevelResults>("Popup_LevelResults"), "m_expBar").value);
			Console.WriteLine(game.Run("press Popup_LevelResults.RestartGame", "wait 3", "press UIScreen_Loading.OnClickScreen", "wait 1", "screen"));
			Console.WriteLine("health " + gm.GetPlayer().CurrentHealth + "/" + gm.GetPlayer().MaxHealth + " running " + gm.IsGameRunning());
		}
	}
}
