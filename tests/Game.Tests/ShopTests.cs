using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	/// <summary>
	/// Sets a serialized field, as the scene does.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new ArgumentException(field);
	}

	/// <summary>
	/// An object under parent with a T whose empty object fields hold child objects, as the shop prefab's.
	/// </summary>
	private static T Make<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		T component = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(Fields))
		{
			if (f.GetValue(component) != null)
				continue;
			if (f.FieldType == typeof(GameObject))
				f.SetValue(component, Make<Transform>(go.transform, f.Name).gameObject);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
				f.SetValue(component, Make<Transform>(go.transform, f.Name).gameObject.AddComponent(f.FieldType));
		}
		return component;
	}

	/// <summary>
	/// The loaded (hidden) shop scene of that name.
	/// </summary>
	private static T Scene<T>() where T : Component
	{
		MethodInfo get = typeof(SSSceneManager).GetMethod("GetScene", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((SSController)get.Invoke(GameSceneManager.GetInstance(), new object[] { typeof(T).Name })).GetComponent<T>();
	}

	private static T[] Many<T>(Transform parent, int count) where T : Component
	{
		return Enumerable.Range(0, count).Select(i => Make<T>(parent, typeof(T).Name + i)).ToArray();
	}

	/// <summary>
	/// The skills shop's content: two tab sets (skills, spells), their toggles, the effect labels and a tile per SkillDef.
	/// </summary>
	private static UIScreen_ShopSkills SkillsShop()
	{
		UIScreen_ShopSkills shop = Scene<UIScreen_ShopSkills>();
		GameObject[] sets = Many<Transform>(shop.transform, 2).Select(t => t.gameObject).ToArray();
		Set(shop, "m_skillSets", sets);
		Set(shop, "m_tabs", Many<UIToggle>(shop.transform, 2));
		foreach (string labels in new[] { "m_effectNameLabel", "m_effectCurrentValueLabel", "m_effectNextValueLabel" })
			Set(shop, labels, Many<UILabel>(shop.transform, 1));
		GameDataAssets assets = GameData.GetInstance().GetAssetsData();
		UIShopSkill[] tiles = Enumerable.Range(0, assets.GetSkillAssetsCount()).Select(i =>
		{
			SkillDef def = assets.GetSkillAssetByIndex(i);
			UIShopSkill tile = Make<UIShopSkill>(sets[def is SkillSpellDef ? 1 : 0].transform, def.ID);
			Set(tile, "m_skillDef", def);
			return tile;
		}).ToArray();
		Set(shop, "m_UISkills", tiles);
		return shop;
	}

	private static string Press(string method, string id)
	{
		int index = Array.FindIndex(Object.FindObjectsOfType<UIShopSkill>(), t => t.SkillDef.ID == id);
		return "press " + method + " " + index;
	}

	private static int Progress(string id)
	{
		return ((SGAchievementCounter)SGAchievementsManager.Instance.GetAchievement(id)).GetCurrentCount();
	}

	[Fact]
	public void Explore()
	{
		using (var game = new TestGame())
		{
			game.Run("press GameData.CreateNewProfile Bob", "press UIScreen_MainMenu.OnPressedPlay", "wait 3");
			SkillsShop();
			GameDataPlayer player = GameData.GetInstance().GetPlayerData();
			player.AddCurrency(ECurrencyType.Gold, 10);
			Console.WriteLine(game.Run("press GameSceneManager.ShowPopup UIScreen_ShopSkills", "wait 3", "screen"));
			Console.WriteLine(game.Run(Press("UIScreen_ShopSkills.SelectSkill", "skill_criticalshot"), "screen"));
			Console.WriteLine(game.Run("press UIScreen_ShopSkills.BuySkill", "wait 1", "screen"));
			Console.WriteLine(player.GetSkillLevel("skill_criticalshot") + " " + player.GetCurrency(ECurrencyType.Gold) + " " + Progress("spend_gold1"));
			Console.WriteLine(game.Run("press UIScreen_ShopSkills.OnKeyBack", "wait 1", "screen"));
			Console.WriteLine(game.Run("press UIScreen_ShopSkills.GoBackToWorldScreen", "wait 1", "screen"));
		}
	}
}
