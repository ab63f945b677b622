using System;
using System.Linq;
using System.Reflection;
using RENNOTIA.FracturedDestruction;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Enters a level with the gameplay scene's content made as the scene would hold it (scenes are not
/// written here: shared/DESIGN.md): one Player that every field points to, the five castle wall tiers,
/// the spawn point to the right of the castle, the arrow prefab, and the result popup's stars and stats.
/// The camera looks along +z from the origin; the castle and the archer stand at the origin and the
/// enemies come from x = 7, z = 10 towards -x.
/// </summary>
public static class TestLevel
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
	public static readonly Vector3 SpawnPoint = new Vector3(7, 0, 10);

	public static void Set(object target, string field, object value)
	{
		Field(target, field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)Field(target, field).GetValue(target);
	}

	private static FieldInfo Field(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
			if (t.GetField(field, Fields) != null)
				return t.GetField(field, Fields);
		throw new ArgumentException(field);
	}

	/// <summary>
	/// The loaded scene of that name (loaded now, hidden, if it was not).
	/// </summary>
	public static T Scene<T>(string name) where T : Component
	{
		MethodInfo get = typeof(SSSceneManager).GetMethod("GetScene", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((SSController)get.Invoke(GameSceneManager.GetInstance(), new object[] { name })).GetComponent<T>();
	}

	/// <summary>
	/// Makes a profile if none is loaded, fills the gameplay scene, enters the level as the level preview
	/// does and taps the loading screen away: the level runs.
	/// </summary>
	public static GameManager Enter(TestGame game, string levelId = "S1F1", EDifficulty difficulty = EDifficulty.Normal)
	{
		if (!GameData.GetInstance().IsGameSaveLoaded())
			Profile(game);
		FillGameplay(Scene<GameScene_Gameplay>("Gameplay_Base"));
		GameManager.SetSelectedLevelDifficulty(difficulty);
		game.Run("press GameSceneManager.GoToGameplayScene " + levelId, "wait 3");
		FillResults(Scene<Popup_LevelResults>("Popup_LevelResults"));
		Portraits();
		game.Run("press UIScreen_Loading.OnClickScreen");
		return GameManager.GetInstance();
	}

	/// <summary>
	/// Gives Popup_Dialog its three portraits (Adonia, Peasant, Diri), as its scene holds them.
	/// </summary>
	public static void Portraits()
	{
		Popup_Dialog dialog = Scene<Popup_Dialog>("Popup_Dialog");
		Set(dialog, "m_characters", Enumerable.Range(0, 3).Select(i => Make<Transform>(dialog.transform, "Portrait" + i).gameObject).ToArray());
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

	public static void FillGameplay(GameScene_Gameplay scene)
	{
		Player player = Get<Player>(scene, "m_player");
		GameManager gm = Get<GameManager>(scene, "m_game");
		Castle castle = Get<Castle>(gm, "m_castle");
		player.tag = "Player";
		Set(gm, "m_player", player);
		Set(castle, "m_player", player);
		Set(Get<CameraShake>(castle, "m_cameraShake"), "m_camera", Get<Camera>(scene, "m_camera"));
		MineSpawner mines = Get<MineSpawner>(gm, "m_mineSpawner");
		if (mines.GetComponent<BoxCollider>() == null)
			mines.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 10);

		PlayerShooting shooting = player.GetComponent<PlayerShooting>();
		Set(shooting, "m_raycastLayer", "Default");
		GameObject arrow = new GameObject("Arrow");
		arrow.SetActive(false);
		Set(arrow.AddComponent<Projectile>(), "m_speed", 40f);
		Set(shooting, "m_projectile", arrow);

		foreach (Transform point in scene.transform.Cast<Transform>().Where(c => c.tag == "SpawnPoint"))
			point.position = SpawnPoint;

		foreach (CastleLevel old in Get<CastleLevel[]>(castle, "m_castleLevels").Where(l => l != null))
			Object.Destroy(old.gameObject);
		Set(castle, "m_castleLevels", Enumerable.Range(1, 5).Select(i => CastleLevel(castle.transform, i)).ToArray());
	}

	/// <summary>
	/// One wall tier: a wall section across the enemies' path (on the layer the arrows' ray ignores),
	/// cracking in four chunks, and four destruction phases.
	/// </summary>
	private static CastleLevel CastleLevel(Transform castle, int tier)
	{
		CastleLevel level = Make<CastleLevel>(castle, "CastleLevel" + tier);
		CastleWallSection wall = Make<CastleWallSection>(level.transform, "Wall");
		wall.tag = "Castle";
		wall.gameObject.layer = 2;
		wall.transform.position = new Vector3(0, 0, SpawnPoint.z);
		wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 2, 8);
		Set(wall, "m_chunks", Enumerable.Range(0, 4).Select(i => Make<FracturedChunk>(wall.transform, "Chunk" + i)).ToArray());
		foreach (FracturedChunk chunk in wall.GetComponentsInChildren<FracturedChunk>())
			chunk.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Set(level, "m_wallSections", new[] { wall });
		Set(level, "m_destructionPhases", Enumerable.Range(1, 4).Select(i => Make<Transform>(level.transform, "Phase" + i).gameObject).ToArray());
		return level;
	}

	public static void FillResults(Popup_LevelResults popup)
	{
		Set(popup, "m_stars", Enumerable.Range(0, 3).Select(i => Make<UIStar>(popup.transform, "Star" + i)).ToArray());
		foreach (UIStar star in Get<UIStar[]>(popup, "m_stars"))
			Get<GameObject>(star, "m_star").AddComponent<TweenScale>();
		// Each stat's tween, once shown, counts its figure, and that shows the next stat.
		EventDelegate.Callback[] counts = { popup.CountKills, popup.CountGold, popup.CountExperience, popup.CountLevel,
			popup.CountBaseReward, popup.CountHealthReward, popup.DisplayTotalReward, popup.CountTotalReward };
		TweenScale[] stats = counts.Select((count, i) => Make<TweenScale>(popup.transform, "Stat" + i)).ToArray();
		for (int i = 0; i < stats.Length; i++)
			stats[i].SetOnFinished(new EventDelegate(counts[i]));
		Set(popup, "m_stats", stats.Select(s => s.gameObject).ToArray());
	}

	/// <summary>
	/// An object under parent with a T whose empty object fields hold child objects.
	/// </summary>
	public static T Make<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		for (Type t = typeof(T); t.Assembly == typeof(GameData).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields).Where(f => f.GetValue(component) == null && f.IsDefined(typeof(SerializeField))))
				if (f.FieldType == typeof(GameObject))
					f.SetValue(component, Make<Transform>(go.transform, f.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
					f.SetValue(component, Make<Transform>(go.transform, f.Name).gameObject.AddComponent(f.FieldType));
		return component;
	}
}
