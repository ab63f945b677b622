using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays a level as a player would, on the content that host/ gives its scenes (SceneContent): the camera looks along
/// +z from the origin; the castle and the archer stand at the origin and the enemies come from x = 7, z = 10 towards -x.
/// </summary>
public static class TestLevel
{
	/// <summary>
	/// The loaded scene of that name (loaded now, hidden, if it was not).
	/// </summary>
	public static T Scene<T>(string name) where T : Component
	{
		MethodInfo get = typeof(SSSceneManager).GetMethod("GetScene", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((SSController)get.Invoke(GameSceneManager.GetInstance(), new object[] { name })).GetComponent<T>();
	}

	/// <summary>
	/// Makes a profile if none is loaded, enters the level as the level preview does and taps the loading
	/// screen away: the level runs.
	/// </summary>
	public static GameManager Enter(TestGame game, string levelId = "S1F1", EDifficulty difficulty = EDifficulty.Normal)
	{
		if (!GameData.GetInstance().IsGameSaveLoaded())
			Profile(game);
		GameManager.SetSelectedLevelDifficulty(difficulty);
		game.Run("press GameSceneManager.GoToGameplayScene " + levelId, "wait 3", "press UIScreen_Loading.OnClickScreen");
		return GameManager.GetInstance();
	}

	/// <summary>
	/// A new profile, the main menu left by Play (its skills and weapons can be set before Enter).
	/// </summary>
	public static GameDataPlayer Profile(TestGame game)
	{
		game.Run("press GameData.CreateNewProfile Bob", "press UIScreen_MainMenu.OnPressedPlay", "wait 2");
		return GameData.GetInstance().GetPlayerData();
	}

	/// <summary>
	/// Clicks at every live enemy (arrows fly to it) until the level is over or the time is up.
	/// </summary>
	public static void KillAll(TestGame game, float seconds = 300)
	{
		GameManager gm = GameManager.GetInstance();
		for (float t = 0; t < seconds && (gm.IsGameRunning() || SkipDialog(game)); t += 0.2f)
		{
			AIEnemy enemy = gm.GetEnemies().Select(e => e.GetComponent<AIEnemy>()).FirstOrDefault(e => e.CurrentHealth > 0);
			if (enemy == null)
			{
				game.Wait(0.2f);
				continue;
			}
			Vector3 p = Camera.main.WorldToScreenPoint(enemy.transform.position);
			game.Run(FormattableString.Invariant($"click {p.x:F0} {p.y:F0}"));
			game.Wait(0.07f);
		}
	}

	/// <summary>
	/// Waits while the enemies beat on the wall until the level is over or the time is up.
	/// </summary>
	public static void LetCastleFall(TestGame game, float seconds = 300)
	{
		for (float t = 0; t < seconds && (GameManager.GetInstance().IsGameRunning() || SkipDialog(game)); t += 1)
			game.Wait(1);
	}

	/// <summary>
	/// Taps a story dialog on: it pauses the level while it shows. False when none shows.
	/// </summary>
	public static bool SkipDialog(TestGame game)
	{
		if (Object.FindObjectOfType<Popup_Dialog>() == null)
			return false;
		game.Run("press Popup_Dialog.OnClick", "wait 0.5");
		return true;
	}
}
