// The scene content (shared/DESIGN.md "The start", item 4): for each scene, and for each data prefab by its class, the objects
// its code indexes, shares or places, as blank objects with only the plain values the code reads. No art, no texts.
// The engine adds it when it loads that scene or makes that prefab, before they wake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENNOTIA.FracturedDestruction;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneContent
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;

	/// <summary>
	/// Where the enemies start. The gameplay camera looks along +z from the origin, so a point (x, y, 10) shows at screen
	/// point (640 + 100 x, 360 + 100 y): the enemies walk from the right edge along y = 360 to the castle wall at x = 640.
	/// </summary>
	public static readonly Vector3 SpawnPoint = new Vector3(7, 0, 10);

	/// <summary>
	/// A world map's camera looks down from (0, 10, 0): its level markers stand in rows of this many, one unit (100 pixels)
	/// apart, in the order of the game's level table, the first at screen point (140, 660); its gate at (1140, 160).
	/// </summary>
	private const int MapColumns = 11;
	private static readonly Vector3 Gate = new Vector3(5, 0, -2);

	/// <summary>
	/// The markers that hold the map's tutorial overlay a tap on them finishes.
	/// </summary>
	private static readonly Dictionary<string, string> MarkerTutorials = new Dictionary<string, string>
	{
		{ "S1F1", "Tutorial_Scene_Forest_EnterVillage1" },
		{ "S1F1_2", "Tutorial_Scene_Forest_EnterVillage2" },
	};

	/// <summary>
	/// What each scene (by name) and data prefab (by its class) holds.
	/// </summary>
	public static readonly Dictionary<string, Action<GameObject>> Objects = new Dictionary<string, Action<GameObject>>
	{
		{ "GlobalScene", root => Set(root.GetComponent<SGFOWManager>(), "m_origin", new Vector3(-64, 0, -64)) },
		{ "Scene_Forest", root => WorldMap(root, "m_gateSwamp", GameDataLevel.WORLD_SWAMP) },
		{ "Scene_Swamp", root => WorldMap(root, "m_gate", GameDataLevel.WORLD_ELVENFOREST) },
		{ "Scene_ElvenForest", root => WorldMap(root, "m_gate", GameDataLevel.WORLD_DEADFOREST) },
		{ "Scene_DeadForest", root => WorldMap(root, "m_gate", GameDataLevel.WORLD_INFERNO) },
		{ "Scene_Inferno", root => WorldMap(root, null, null) },
		{ "Gameplay_Base", Gameplay },
		{ "Terrain_Forest", Ground },
		{ "Terrain_Swamp", Ground },
		{ "Terrain_ElvenForest", Ground },
		{ "Terrain_DeadForest", Ground },
		{ "Terrain_Inferno", Ground },
		{ "Popup_LevelResults", Results },
		{ "Popup_Dialog", root => Set(root.GetComponent<Popup_Dialog>(), "m_characters", Enumerable.Range(0, 3).Select(i => Child(root, "Portrait" + i)).ToArray()) },
		{ "Popup_LevelPreview", LevelPreview },
		{ "Popup_CreateNewProfile", NameInput },
		{ "Popup_Profiles", Profiles },
		{ "UIScreen_ShopSkills", SkillsShop },
		{ "UIScreen_ShopWeapons", WeaponsShop },
		{ "UIScreen_DevMenu", root => Replace(root.GetComponent<UIScreen_DevMenu>(), "m_topBar", null) },
		{ "SpellMarker", prefab => Set(prefab.GetComponent<SpellMarker>(), "m_particleSystem", prefab.AddComponent<ParticleSystem>()) },
		{ "SpellAD", Trigger },
		{ "SpellMovable", prefab =>
			{
				Trigger(prefab);
				prefab.AddComponent<Rigidbody>();
				Set(prefab.GetComponent<SpellMovable>(), "m_direction", Vector3.right);
			} },
	};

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
	/// An object under parent with a T, given those field values ("name", value, …), whose other empty object fields hold child objects.
	/// </summary>
	private static T Make<T>(Transform parent, string name, params object[] values) where T : Component
	{
		GameObject go = Child(parent.gameObject, name);
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		for (int i = 0; i < values.Length; i += 2)
			Set(component, (string)values[i], values[i + 1]);
		for (Type t = typeof(T); t.Assembly == typeof(GameData).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields).Where(f => f.GetValue(component) == null && f.IsDefined(typeof(SerializeField))))
				if (f.FieldType == typeof(GameObject))
					f.SetValue(component, Child(go, f.Name));
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
					f.SetValue(component, Child(go, f.Name).AddComponent(f.FieldType));
		return component;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// The blank object a field was given stands for something the scene holds otherwise: it goes, and the field takes that.
	/// </summary>
	private static void Replace(Component owner, string field, Object value)
	{
		object blank = Get<object>(owner, field);
		Object.Destroy(blank as GameObject ?? ((Component)blank).gameObject);
		Set(owner, field, value);
	}

	/// <summary>
	/// A map: its camera looking down, dragged one unit per 100 pixels within its bounds; the top bar in the HUD; a marker
	/// for each of its levels (collider, level, star counts 0 to 9, progress, lock, a fog revealer of one tile); its gate.
	/// </summary>
	private static void WorldMap(GameObject root, string gate, string nextWorld)
	{
		GameScene_WorldMap map = root.GetComponent<GameScene_WorldMap>();
		Set(map, "m_cameraPosition", new Vector3(0, 10, 0));
		Camera camera = Get<Camera>(map, "m_camera");
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		Set(camera.GetComponent<CameraMovement>(), "bound", new Rect(-10, -10, 20, 20));
		Set(camera.GetComponent<CameraMovement>(), "m_speed", 0.01f);
		Get<UITopBar>(map, "m_topBar").transform.SetParent(Get<GameObject>(map, "m_hud").transform, false);

		string[] levels = MapLevels(root.name);
		for (int i = 0; i < levels.Length; i++)
		{
			GameObject marker = Child(Get<GameObject>(map, "m_mapLevelsParent"), levels[i]);
			marker.transform.position = new Vector3(i % MapColumns - 5, 0, 3 - i / MapColumns);
			marker.AddComponent<SphereCollider>();
			MapLevel level = marker.AddComponent<MapLevel>();
			Set(level, "m_levelDef", Resources.Load("Levels/" + levels[i], typeof(LevelDef)));
			Set(level, "m_earnedStarsNumber", Enumerable.Range(0, 10).Select(k => Child(marker, "stars" + k)).ToArray());
			foreach (string part in new[] { "m_progressPanel", "m_lock", "m_fowParent" })
				Set(level, part, Child(marker, part));
			Set(Get<GameObject>(level, "m_fowParent").AddComponent<SGFOWRevealer>(), "m_radius", (byte)1);
			string overlay;
			if (MarkerTutorials.TryGetValue(levels[i], out overlay))
				Set(level, "m_tutorial", root.transform.Find(overlay).GetComponent<BaseTutorial>());
		}
		if (gate == null)
			return;
		GameObject tent = Get<GameObject>(map, gate);
		tent.transform.position = Gate;
		tent.AddComponent<SphereCollider>();
		Set(tent.AddComponent<GateToNextRegion>(), "m_worldID", nextWorld);
	}

	/// <summary>
	/// The levels a map shows (those whose level scene is of its world), in the order of the game's level table.
	/// </summary>
	private static string[] MapLevels(string world)
	{
		string scene = "Level_" + world.Substring("Scene_".Length);
		return Get<IDictionary>(new GameDataLevel(), "m_levels").Keys.Cast<string>()
			.Where(id => ((LevelDef)Resources.Load("Levels/" + id, typeof(LevelDef))).SceneID == scene).ToArray();
	}

	/// <summary>
	/// The level: one Player that every field points to, its arrow, the spawn point, the mines' ground, the castle's five wall
	/// tiers, and in the HUD three spell slots and the player bar with its top bar.
	/// </summary>
	private static void Gameplay(GameObject root)
	{
		GameScene_Gameplay scene = root.GetComponent<GameScene_Gameplay>();
		Player player = Get<Player>(scene, "m_player");
		GameManager gm = Get<GameManager>(scene, "m_game");
		Castle castle = Get<Castle>(gm, "m_castle");
		player.tag = "Player";
		Set(gm, "m_player", player);
		Set(castle, "m_player", player);
		Set(Get<CameraShake>(castle, "m_cameraShake"), "m_camera", Get<Camera>(scene, "m_camera"));
		Get<MineSpawner>(gm, "m_mineSpawner").gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 10);

		PlayerShooting shooting = player.GetComponent<PlayerShooting>();
		Set(shooting, "m_raycastLayer", "Default");
		GameObject arrow = Child(root, "Arrow");
		arrow.SetActive(false);
		Set(arrow.AddComponent<Projectile>(), "m_speed", 40f);
		Set(shooting, "m_projectile", arrow);

		foreach (Transform point in root.transform.Cast<Transform>().Where(c => c.tag == "SpawnPoint"))
			point.position = SpawnPoint;
		Set(castle, "m_castleLevels", Enumerable.Range(1, 5).Select(i => CastleLevel(castle.transform, i)).ToArray());

		Transform hud = Get<GameObject>(scene, "m_hud").transform;
		Set(scene, "m_spellSlot", Enumerable.Range(0, 3).Select(i => Make<UISpellSlot>(hud, "SpellSlot" + i)).ToArray());
		Make<UIPlayerBar>(hud, "PlayerBar", "m_player", player, "m_manaTutorial", Get<UITutorial>(scene, "m_manaTutorial"), "m_topBar", Make<UITopBar>(hud, "TopBar"));
	}

	/// <summary>
	/// One wall tier: a wall section across the enemies' path (on the layer the arrows' ray ignores), cracking in four
	/// chunks, and four destruction phases.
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
		foreach (FracturedChunk chunk in Get<FracturedChunk[]>(wall, "m_chunks"))
			chunk.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Set(level, "m_wallSections", new[] { wall });
		Set(level, "m_destructionPhases", Enumerable.Range(1, 4).Select(i => Child(level.gameObject, "Phase" + i)).ToArray());
		return level;
	}

	/// <summary>
	/// The ground the spell markers are placed on: a wide sphere on layer 8 whose near side lies at the enemies' depth.
	/// </summary>
	private static void Ground(GameObject root)
	{
		SphereCollider ground = Make<SphereCollider>(root.transform, "Ground");
		ground.gameObject.layer = 8;
		ground.radius = 1000;
		ground.transform.position = new Vector3(0, 0, SpawnPoint.z + 1000);
	}

	/// <summary>
	/// A spell's hit area: a trigger two units round.
	/// </summary>
	private static void Trigger(GameObject prefab)
	{
		SphereCollider trigger = prefab.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 2;
	}

	/// <summary>
	/// The results' three stars, and eight stats whose tween, once shown, counts its figure, and that shows the next stat.
	/// </summary>
	private static void Results(GameObject root)
	{
		Popup_LevelResults popup = root.GetComponent<Popup_LevelResults>();
		Set(popup, "m_stars", Enumerable.Range(0, 3).Select(i => Make<UIStar>(root.transform, "Star" + i)).ToArray());
		foreach (UIStar star in Get<UIStar[]>(popup, "m_stars"))
			Get<GameObject>(star, "m_star").AddComponent<TweenScale>();
		EventDelegate.Callback[] counts = { popup.CountKills, popup.CountGold, popup.CountExperience, popup.CountLevel,
			popup.CountBaseReward, popup.CountHealthReward, popup.DisplayTotalReward, popup.CountTotalReward };
		TweenScale[] stats = counts.Select((count, i) => Make<TweenScale>(root.transform, "Stat" + i)).ToArray();
		for (int i = 0; i < stats.Length; i++)
			stats[i].SetOnFinished(new EventDelegate(counts[i]));
		Set(popup, "m_stats", stats.Select(s => s.gameObject).ToArray());
	}

	/// <summary>
	/// The preview's three difficulty rows: selection, lock, icon, a reward with its label, three stars under one parent.
	/// </summary>
	private static void LevelPreview(GameObject root)
	{
		var rows = new Popup_LevelPreview.LevelDifficulty[3];
		for (int i = 0; i < 3; i++)
		{
			var row = rows[i] = new Popup_LevelPreview.LevelDifficulty();
			GameObject parent = Child(root, "difficulty" + i), stars = Child(parent, "stars");
			foreach (string part in new[] { "m_selection", "m_lock", "m_icon" })
				Set(row, part, Child(parent, part));
			Set(row, "m_reward", Child(parent, "reward" + i));
			Set(row, "m_rewardLabel", Get<GameObject>(row, "m_reward").AddComponent<UILabel>());
			Set(row, "m_stars", Enumerable.Range(0, 3).Select(k => Make<UIStar>(stars.transform, "star" + k)).ToArray());
		}
		Set(root.GetComponent<Popup_LevelPreview>(), "m_difficulties", rows);
	}

	/// <summary>
	/// The name input writes to the label the popup reads the name from.
	/// </summary>
	private static void NameInput(GameObject root)
	{
		Popup_CreateNewProfile popup = root.GetComponent<Popup_CreateNewProfile>();
		Replace(Get<UIInput>(popup, "m_input"), "label", Get<UILabel>(popup, "m_playerNameLabel"));
	}

	/// <summary>
	/// The new-profile tile is a plain inactive template, with no UIProfile.
	/// </summary>
	private static void Profiles(GameObject root)
	{
		GameObject template = Child(root, "NewProfile");
		template.SetActive(false);
		Replace(root.GetComponent<Popup_Profiles>(), "m_newProfileTemplate", template);
	}

	/// <summary>
	/// The shop's effect lists: that many rows of name, current and next value labels.
	/// </summary>
	private static void EffectLabels(Component shop, int rows)
	{
		foreach (string labels in new[] { "m_effectNameLabel", "m_effectCurrentValueLabel", "m_effectNextValueLabel" })
			Set(shop, labels, Enumerable.Range(0, rows).Select(i => Make<UILabel>(shop.transform, labels + i)).ToArray());
	}

	/// <summary>
	/// Two tab sets (skills, spells) with their toggles, a tile per SkillDef in its set, the premium key's tile in the
	/// skills set, one row of effect labels; the three buy overlays lead on to the shop's next dialog when they finish.
	/// </summary>
	private static void SkillsShop(GameObject root)
	{
		UIScreen_ShopSkills shop = root.GetComponent<UIScreen_ShopSkills>();
		GameObject[] sets = { Child(root, "Skills"), Child(root, "Spells") };
		Set(shop, "m_skillSets", sets);
		Set(shop, "m_tabs", Enumerable.Range(0, 2).Select(i => Make<UIToggle>(root.transform, "Tab" + i)).ToArray());
		EffectLabels(shop, 1);
		Set(shop, "m_UISkills", Resources.LoadAll<SkillDef>("Skills")
			.Select(def => Make<UIShopSkill>(sets[def is SkillSpellDef ? 1 : 0].transform, def.ID, "m_skillDef", def)).ToArray());
		Replace(shop, "m_premiumKey", Make<UIShopSkill>(sets[0].transform, "premiumKey").gameObject);
		foreach (string buy in new[] { "BuyDamageSkill", "BuyDefensiveSkill", "BuySpell" })
			Set(root.transform.Find("Tutorial_UIScreen_ShopSkills_" + buy).GetComponent<BaseTutorial>(), "m_onFinish",
				new[] { new EventDelegate(shop.CheckForTutorial) });
	}

	/// <summary>
	/// A tile per WeaponDef in level order on the carousel, 2 apart, each with a collider tagged Weapon; the selector's
	/// trigger at the carousel's centre; two rows of effect labels.
	/// </summary>
	private static void WeaponsShop(GameObject root)
	{
		UIScreen_ShopWeapons shop = root.GetComponent<UIScreen_ShopWeapons>();
		Transform carousel = Get<Component>(shop, "m_scrollView").transform;
		Set(shop, "m_weapons", Resources.LoadAll<WeaponDef>("Weapons").OrderBy(w => w.LevelRequired).Select((def, i) =>
		{
			UIShopWeapon tile = Make<UIShopWeapon>(carousel, def.ID, "m_weapon", def);
			tile.gameObject.tag = ThreeDefenders.TAG.WEAPON;
			tile.gameObject.AddComponent<SphereCollider>();
			tile.transform.localPosition = new Vector3(2 * i, 0, 0);
			return tile;
		}).ToArray());
		EffectLabels(shop, 2);
		Make<UIShopWeaponSelector>(root.transform, "selector", "m_shop", shop, "m_onWeaponSelected", new EventDelegate[0], "m_notifyIfWeapon", new UIShopWeapon[0])
			.gameObject.AddComponent<SphereCollider>().isTrigger = true;
	}
}
