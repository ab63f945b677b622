// The start: does the engine's and the player's part (shared/DESIGN.md "The start"), nothing else.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameHost
{
	/// <summary>
	/// Which root components a scene has where its name differs from its class, the tags of the
	/// blank objects that the code finds by tag ("#Tag"), and the names of the tutorial overlays that
	/// the code finds by name ("Name:Component", or "Name:m_field" for the overlay a field holds).
	/// </summary>
	public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
	{
		{ "GlobalScene", new[] { "GlobalScene", "GameSceneManager", "GameData", "TutorialManager", "InterventionManager", "IAPManager",
			"TipsManager", "FeatureSupport", "CameraPostProcessContainer", "UIActions", "AIStatesContainer", "GameScreens",
			"SGAchievementsManager", "SGFOWManager", "ProjectilesManager", "PoolBoss", "MasterAudio" } },
		{ "Scene_Forest", new[] { "#MainCamera", "GameScene_WorldMap_Forest", "Tutorial_Scene_Forest_EnterVillage1:Tutorial",
			"Tutorial_Scene_Forest_EnterVillage2:Tutorial", "Tutorial_UIScreen_World_PressButton_SkillsShop:UITutorial",
			"Tutorial_UIScreen_World_PressButton_WeaponsShop:UITutorial" } },
		{ "Scene_Swamp", new[] { "#MainCamera", "GameScene_WorldMap_Swamp" } },
		{ "Scene_ElvenForest", new[] { "#MainCamera", "GameScene_WorldMap_ElvenForest" } },
		{ "Scene_DeadForest", new[] { "#MainCamera", "GameScene_WorldMap_DeadForest" } },
		{ "Scene_Inferno", new[] { "#MainCamera", "GameScene_WorldMap_Inferno" } },
		{ "Gameplay_Base", new[] { "GameScene_Gameplay", "#MainCamera", "#SpawnPoint", "Tutorial_UIScreen_Gameplay_CastSpell:m_firstSpellTutorial",
			"Tutorial_UIScreen_Gameplay_RefillMana:m_manaTutorial" } },
		{ "Popup_LevelResults", new[] { "Popup_LevelResults", "Tutorial_Popup_LevelResults_Continue:UITutorial",
			"Tutorial_Popup_LevelResults_Restart:UITutorial" } },
		{ "UIScreen_ShopSkills", new[] { "UIScreen_ShopSkills", "Tutorial_UIScreen_ShopSkills_BuyDamageSkill:UITutorial",
			"Tutorial_UIScreen_ShopSkills_BuyDefensiveSkill:UITutorial", "Tutorial_UIScreen_ShopSkills_BuySpell:UITutorial",
			"Tutorial_UIScreen_ShopSkills_Exit:m_exitTutorial" } },
		{ "UIScreen_ShopWeapons", new[] { "UIScreen_ShopWeapons", "Tutorial_UIScreen_ShopWeapons_BuyBow:UITutorial" } },
	};

	/// <summary>
	/// Sets the data folder, loads the global scene and then the boot scene.
	/// </summary>
	public static void Start(string dataDir)
	{
		Directory.CreateDirectory(dataDir);
		Engine.Reset();
		Engine.PersistentDataPath = Path.GetFullPath(dataDir);
		Engine.SceneTable = Scenes;
		Engine.Content = SceneContent.Objects;
		Engine.LoadScene("GlobalScene");
		GameSceneManager.GetInstance().GoToScreen("Scene_Boot", null, null, null);
		Engine.Step();
	}

	/// <summary>
	/// Runs one command line; returns false for an unknown command.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(words[1]));
				return true;
			case "press":
				try
				{
					Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null, output);
				}
				catch (Exception e)
				{
					// As the engine does with a message that throws: the error is printed and the game goes on.
					output.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
				}
				Engine.Step();
				return true;
			case "click":
				Click(new Vector2(Number(words[1]), Number(words[2])));
				return true;
			case "drag":
				Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
				return true;
			case "pause":
			case "resume":
				// As a phone does: leaving the app takes the focus, then pauses; coming back resumes, then focuses.
				if (words[0] == "pause")
					Engine.SendToAll("OnApplicationFocus", false);
				Engine.SendToAll("OnApplicationPause", words[0] == "pause");
				if (words[0] == "resume")
					Engine.SendToAll("OnApplicationFocus", true);
				Engine.Step();
				return true;
			case "screen":
				output.Write(Screen());
				return true;
		}
		output.WriteLine("unknown command: " + words[0]);
		return false;
	}

	/// <summary>
	/// The active screens, menus and popups in order, and under each the text of its active labels.
	/// </summary>
	public static string Screen()
	{
		var text = new StringWriter();
		foreach (SSController scene in GameSceneManager.GetInstance().GetShownScenes())
		{
			text.WriteLine(scene.gameObject.name);
			foreach (UILabel label in scene.GetComponentsInChildren<UILabel>())
				text.WriteLine("  " + label.gameObject.name + ": " + label.text);
		}
		return text.ToString();
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private static void Press(string target, string arg, TextWriter output)
	{
		int dot = target.LastIndexOf('.');
		Type type = Engine.FindType(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		Object instance = type == null ? null : Object.FindObjectsOfType(type).FirstOrDefault();
		GameObject shown = type == null ? GameObject.Find(target.Substring(0, dot)) : null;
		if (shown != null)
		{
			// A shown object's name in place of the type (a tutorial overlay): its component that has the method.
			instance = shown.GetComponents<Component>().FirstOrDefault(c => Methods(c.GetType(), name, arg).Any());
			type = instance?.GetType();
		}
		MethodInfo method = type == null ? null : Methods(type, name, arg).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
		if (method == null || (instance == null && !method.IsStatic))
		{
			output.WriteLine("nothing to press: " + target);
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		var values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
			values[i] = i == 0 && arg != null ? Convert(arg, parameters[0].ParameterType) : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
		method.Invoke(method.IsStatic ? null : instance, values);
	}

	private static IEnumerable<MethodInfo> Methods(Type type, string name, string arg)
	{
		return type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == name && m.GetParameters().Length >= (arg == null ? 0 : 1));
	}

	private static object Convert(string arg, Type type)
	{
		if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
		{
			// The N-th active object of that type, or the one of that name (a hidden child of a shown object too, as a tab's set).
			int index;
			if (int.TryParse(arg, out index))
				return type == typeof(GameObject) ? Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ElementAtOrDefault(index) : Object.FindObjectsOfType(type).ElementAtOrDefault(index);
			Transform named = Object.FindObjectsOfType<Transform>().Select(t => t.name == arg ? t : t.Find(arg)).FirstOrDefault(t => t != null);
			return named == null ? null : type == typeof(GameObject) ? named.gameObject : (object)named.GetComponent(type);
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type))
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.GetFiles(root, arg + ".json", SearchOption.AllDirectories).FirstOrDefault();
			return file == null ? null : Resources.Load(Path.ChangeExtension(Path.GetRelativePath(root, file), null), type);
		}
		if (type.IsEnum)
			return Enum.Parse(type, arg);
		if (type == typeof(object))
			return arg;
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	private static void Click(Vector2 position)
	{
		Engine.SetMouse(position, true);
		Engine.Step();
		Engine.Step();
		Engine.SetMouse(position, false);
		IT_Gesture.TouchUp(new Touch { position = position, phase = TouchPhase.Ended });
		Engine.Step();
		Engine.Step();
	}

	private static void Drag(Vector2 from, Vector2 to)
	{
		const int steps = 10;
		Vector2 last = from;
		Engine.SetMouse(from, true);
		Engine.Step();
		for (int i = 1; i <= steps; i++)
		{
			Vector2 position = Vector2.Lerp(from, to, i / (float)steps);
			Engine.SetMouse(position, true);
			IT_Gesture.Dragging(new DragInfo(position, position - last));
			last = position;
			Engine.Step();
		}
		IT_Gesture.DraggingEnd(new DragInfo(to, Vector2.zero));
		Engine.SetMouse(to, false);
		IT_Gesture.TouchUp(new Touch { position = to, phase = TouchPhase.Ended });
		Engine.Step();
	}
}
