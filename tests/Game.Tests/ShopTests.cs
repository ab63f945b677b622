/*
 * Drives the skills and bows shop screens through TestGame command scripts. It checks the outcome
 * three ways: text in game.Screen(), private fields of scene objects read through SceneContent,
 * and the profile's currency, skill levels, inventory and achievement counters. Each test starts
 * from WorldMap, which makes a fresh profile, enters the world map and sets level and currency
 * directly; the test then calls Open before pressing shop methods. The shop constants end in a dot
 * so a method name can be appended for a press command, while Open and Shown trim the dot to get
 * the scene name. Tests that check persistence call Restart and read values back from the reloaded
 * profile.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The skills and bows shops, with a tile per shipped SkillDef or WeaponDef as host/ gives their scenes.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// Scene names with a trailing dot, ready to have a method appended, as in
	/// "UIScreen_ShopSkills.BuySkill".
	/// </summary>
	private const string Skills = "UIScreen_ShopSkills.", Weapons = "UIScreen_ShopWeapons.";

	/// <summary>
	/// The field may hold either a GameObject or a Component, and only that object's own activeSelf
	/// counts, so an inactive parent is ignored; a field of any other type fails the cast.
	/// </summary>
	private static bool On(object target, string field)
	{
		object value = SceneContent.Get<object>(target, field);
		return (value as GameObject ?? ((Component)value).gameObject).activeSelf;
	}

	/// <summary>
	/// Finds the scene instance of T by its type name, so the scene object must be named after its
	/// class.
	/// </summary>
	private static T Scene<T>() where T : Component { return TestLevel.Scene<T>(typeof(T).Name); }

	/// <summary>
	/// The skills shop's two tab sets (skills, spells).
	/// </summary>
	private static GameObject[] SkillsShop()
	{
		// Returns the live array, so a caller may fetch it before the shop opens and later read
		// activeSelf on the same objects.
		return SceneContent.Get<GameObject[]>(Scene<UIScreen_ShopSkills>(), "m_skillSets");
	}

	/// <summary>
	/// A new profile on the world map with that level and currency.
	/// </summary>
	private static TestGame WorldMap(int level, int gold, int crystals = 0)
	{
		TestGame game = new TestGame();
		// Creates the profile and presses Play; the three-second wait lets the world map load
		// before level and currency are set straight on the player data, without going through any
		// shop.
		game.Run("press GameData.CreateNewProfile Bob", "press UIScreen_MainMenu.OnPressedPlay", "wait 3");
		Player.SetLevel(level);
		Player.AddCurrency(ECurrencyType.Gold, gold);
		Player.AddCurrency(ECurrencyType.HardCurrency, crystals);
		return game;
	}

	/// <summary>
	/// TrimEnd drops only the trailing dot, leaving the popup's scene name; the one-second wait
	/// lets the screen build its tiles before tests search for them.
	/// </summary>
	private static void Open(TestGame game, string shop) { game.Run("press GameSceneManager.ShowPopup " + shop.TrimEnd('.'), "wait 1"); }

	/// <summary>
	/// These properties fetch from GameData on every call, so after Restart they read the reloaded
	/// profile rather than the one held before.
	/// </summary>
	private static GameDataPlayer Player { get { return GameData.GetInstance().GetPlayerData(); } }

	private static Inventory Bows { get { return GameData.GetInstance().GetInventory(); } }

	private static int Gold { get { return Player.GetCurrency(ECurrencyType.Gold); } }

	private static SkillDef SkillDef(string id) { return GameData.GetInstance().GetAssetsData().GetSkillAssetByID(id); }

	/// <summary>
	/// Searches every live skill tile; the null-conditional skips tiles without a SkillDef, and
	/// First throws when nothing matches, failing the test.
	/// </summary>
	private static UIShopSkill Skill(string id) { return Object.FindObjectsOfType<UIShopSkill>().First(t => t.SkillDef?.ID == id); }

	private static UIShopWeapon Bow(string id) { return Object.FindObjectsOfType<UIShopWeapon>().First(t => t.GetWeaponDefinition().ID == id); }

	/// <summary>
	/// Scrolls the carousel until that bow sits in the selector.
	/// </summary>
	private static void Scroll(TestGame game, string id)
	{
		Transform tile = Bow(id).transform;
		// Shifting the carousel container by the negated tile offset puts the tile at the origin
		// of the container's parent, given no rotation or scale on the container; the short wait
		// lets the shop pick up the centred bow before the next press or screen check.
		tile.parent.localPosition = -tile.localPosition;
		game.Wait(0.2f);
	}

	/// <summary>
	/// The cast requires the ID to name a counter achievement; counts come from the live manager,
	/// also after Restart.
	/// </summary>
	private static int Progress(string id) { return ((SGAchievementCounter)SGAchievementsManager.Instance.GetAchievement(id)).GetCurrentCount(); }

	private static bool Shown(string shop) { return GameSceneManager.GetInstance().GetShownScenes().Any(s => s.name == shop.TrimEnd('.')); }

	[Fact]
	public void SkillsShopSellsAndUpgradesSkillsAndSpellsAndTheProfileKeepsThem()
	{
		using (TestGame game = WorldMap(1, 20))
		{
			Open(game, Skills);
			game.Run("press " + Skills + "SelectSkill skill_criticalshot");
			Assert.Contains("m_titleLabel: SKILL_CRITICALSHOT\n", game.Screen());
			Assert.Contains("m_label: BUY\n", game.Screen());
			// The first press buys level 1 and the second upgrades to level 2; gold falls from 20
			// to 11, so the two levels cost 9 together.
			game.Run("press " + Skills + "BuySkill", "press " + Skills + "BuySkill", "wait 1");
			Assert.Contains("m_label: UPGRADE\n", game.Screen());
			Assert.Contains("m_softCurrencyLabel: 11\n", game.Screen());
			Assert.Contains("m_levelLabel: 2\n", game.Screen());
			// The spell costs 3 more, as the saved gold of 8 shows, and the purchase must raise
			// buy_first_spell to 1.
			game.Run("press " + Skills + "SelectTab Spells", "press " + Skills + "SelectSkill spell_explosion1", "press " + Skills + "BuySkill");
			Assert.Equal(1, Progress("buy_first_spell"));
			game.Run("press " + Skills + "GoBackToWorldScreen");
			Assert.False(Shown(Skills));
			using (game.Restart())
			{
				// spend_gold1 is expected at 12, exactly the 20 − 8 spent on the skill and the
				// spell.
				Assert.Equal(new[] { 2, 1, 8, 12 }, new[] { Player.GetSkillLevel("skill_criticalshot"), Player.GetSkillLevel("spell_explosion1"), Gold, Progress("spend_gold1") });
			}
		}
	}

	[Fact]
	public void BowsShopSellsEquipsAndUpgradesTheCentredBowAndTheProfileKeepsIt()
	{
		using (TestGame game = WorldMap(1, 30))
		{
			Open(game, Weapons);
			// Right after opening, the default bow is the centred one.
			Assert.Contains("m_weaponNameLabel: BOW_DEFAULT\n", game.Screen());
			Scroll(game, "bow_simple");
			Assert.Contains("m_weaponNameLabel: BOW_SIMPLE\n  m_descriptionLabel: BOW_SIMPLE_DESC\n  m_currentDamageLabel: 5 - 8\n", game.Screen());
			// Gold goes from 30 to 10: 10 for the purchase and 10 for the first upgrade, matching
			// the costs in the upgrade test.
			game.Run("press " + Weapons + "BuyWeapon", "press " + Weapons + "EquipWeapon", "press " + Weapons + "UpgradeWeapon");
			Assert.Contains("m_currentDamageLabel: 6 - 10\n  m_nextDamageLabel: 7 - 12\n", game.Screen());
			Assert.True(On(Bow("bow_simple"), "m_equippedLabel") && !On(Bow("bow_default"), "m_equippedLabel"));
			game.Run("press " + Weapons + "GoBackToWorldScreen");
			Assert.False(Shown(Weapons));
			using (game.Restart())
			{
				Assert.Equal("bow_simple", Bows.GetEquippedWeapon().ID);
				Assert.Equal(new[] { 2, 10, 1 }, new[] { Bows.GetWeaponLevel("bow_simple"), Gold, Progress("buy_first_bow") });
			}
		}
	}

	[Fact]
	public void EachUnmetRequirementRefusesTheSkillAndChangesNothing()
	{
		using (TestGame game = WorldMap(1, 2))
		{
			Open(game, Skills);
			// Fetched once and reused by every refused call below.
			SGUIButton buy = SceneContent.Get<SGUIButton>(Scene<UIScreen_ShopSkills>(), "m_buyButton");
			// Each call selects the skill and presses buy, then requires the requirement check to
			// fail, the expected label on screen, and the buy button hidden or disabled.
			Action<string, string> refused = (id, label) =>
			{
				game.Run("press " + Skills + "SelectSkill " + id, "press " + Skills + "BuySkill");
				Assert.False(UIScreen_ShopSkills.CheckBuyRequirements(SkillDef(id)));
				Assert.Contains(label, game.Screen());
				Assert.False(buy.gameObject.activeSelf && buy.isEnabled);
			};
			refused("skill_haste", "m_requirementLabel: SKILL_REQUIRED\n- SKILL_REACH_LEVEL 2\n");
			// skill_wall1's first level costs 3, per the sequence below, and only 2 gold is held,
			// so it is refused while the button still reads BUY.
			refused("skill_wall1", "m_label: BUY\n");
			Player.SetLevel(5);
			// Even at player level 5, skill_wall2 is refused with SKILL_LEVEL_AT while skill_wall1
			// is unowned; the last check of this test shows it passes once skill_wall1 is maxed.
			refused("skill_wall2", "m_requirementLabel: SKILL_REQUIRED\n- SKILL_LEVEL_AT\n");
			Assert.False(Player.HasSkill("skill_wall1") || Player.HasSkill("skill_wall2") || Player.HasSkill("skill_haste"));
			Assert.Equal(2, Gold);

			// Bought up to its max level (3 + 6 + 9 + 12 + 15), then refused.
			Player.AddCurrency(ECurrencyType.Gold, 43);
			// Prepend puts the selection ahead of the five buy presses; 2 + 43 = 45 gold covers
			// the five costs exactly, leaving 0.
			game.Run(Enumerable.Repeat("press " + Skills + "BuySkill", 5).Prepend("press " + Skills + "SelectSkill skill_wall1").ToArray());
			Assert.Equal(new[] { 5, 0, 1 }, new[] { Player.GetSkillLevel("skill_wall1"), Gold, Progress("upgrade_wall1_max") });
			Player.AddCurrency(ECurrencyType.Gold, 100);
			// At max level the requirement label is empty, and buying stays refused even with 100
			// gold.
			refused("skill_wall1", "m_requirementLabel: \n");
			Assert.Equal(new[] { 5, 100 }, new[] { Player.GetSkillLevel("skill_wall1"), Gold });
			Assert.True(UIScreen_ShopSkills.CheckBuyRequirements(SkillDef("skill_wall2")));
		}
	}

	[Fact]
	public void BargainTakesItsPercentOffSkillsAndBowsTruncated()
	{
		using (TestGame game = WorldMap(5, 95))
		{
			// skill_wall1 is owned before skill_wall2 is bought here; in the requirement test
			// skill_wall2 was refused without it.
			Player.GiveSkill("skill_wall1");
			Player.GiveSkill("skill_bargain");
			WeaponDef elven = GameData.GetInstance().GetAssetsData().GetWeaponAsset("bow_elven");
			// Costs read from the static helpers with bargain owned: skill_criticalshot 3, and
			// bow_elven 950 to buy, 950 at level 2 and 1425 at level 3.
			Assert.Equal(new[] { 3, 950, 950, 1425 }, new[] { SkillSystem.GetSkillCost(SkillDef("skill_criticalshot")),
				UIScreen_ShopWeapons.GetWeaponCost(elven), UIScreen_ShopWeapons.GetWeaponCost(elven, 2), UIScreen_ShopWeapons.GetWeaponCost(elven, 3) });
			Open(game, Skills);
			// The tile shows 95, equal to the player's gold, so the purchase leaves 0.
			Assert.Equal("95", SceneContent.Get<UILabel>(Skill("skill_wall2"), "m_costLabel").text);
			game.Run("press " + Skills + "SelectSkill skill_wall2", "press " + Skills + "BuySkill");
			Assert.Equal(new[] { 1, 0 }, new[] { Player.GetSkillLevel("skill_wall2"), Gold });
		}
	}

	[Fact]
	public void ABowUpgradesAtItsListedCostsUpToItsMaxLevel()
	{
		using (TestGame game = WorldMap(1, 54))
		{
			UIScreen_ShopWeapons shop = Scene<UIScreen_ShopWeapons>();
			Open(game, Weapons);
			Scroll(game, "bow_simple");
			// ToArray runs the lambda in order and records gold after each press: 54 → 44 on
			// buying, → 34 and → 19 on two upgrades, and the third upgrade is refused at 19.
			int[] gold = new[] { "BuyWeapon", "UpgradeWeapon", "UpgradeWeapon", "UpgradeWeapon" }.Select(m => { game.Run("press " + Weapons + m); return Gold; }).ToArray();
			Assert.Equal(new[] { 44, 34, 19, 19 }, gold);
			// One more gold makes 20, the next upgrade's cost: level 4 is reached with 0 left, and
			// the second press is refused at max level.
			Player.AddCurrency(ECurrencyType.Gold, 1);
			game.Run("press " + Weapons + "UpgradeWeapon", "press " + Weapons + "UpgradeWeapon");
			Assert.Equal(new[] { 4, 0 }, new[] { Bows.GetWeaponLevel("bow_simple"), Gold });
			Assert.True(Bows.IsMaxLevel(Bow("bow_simple").GetWeaponDefinition()));
			// At max level the upgrade button is hidden.
			Assert.False(On(shop, "m_upgradeButton"));
		}
	}

	[Fact]
	public void LockedAndUnaffordableBowsCannotBeBoughtAndOnlyOwnedBowsEquip()
	{
		using (TestGame game = WorldMap(3, 100))
		{
			UIScreen_ShopWeapons shop = Scene<UIScreen_ShopWeapons>();
			Open(game, Weapons);
			// At player level 3 only bow_bamboo shows the new ribbon; bow_archer is locked, its
			// image tinted black and its name shown as ???.
			Assert.Equal(new[] { true, false, false }, new[] { "bow_bamboo", "bow_simple", "bow_archer" }.Select(id => On(Bow(id), "m_newRibbon")));
			Assert.True(On(Bow("bow_archer"), "m_lock") && !On(Bow("bow_bamboo"), "m_lock"));
			Assert.Equal(Color.black, Bow("bow_archer").GetImage().color);
			Scroll(game, "bow_archer");
			Assert.Contains("m_weaponNameLabel: ???\n", game.Screen());
			Assert.False(On(shop, "m_buyButton"));
			Scroll(game, "bow_bamboo");
			// For bow_bamboo the buy button shows but is disabled and there is no equip button;
			// pressing buy and calling EquipWeapon directly both leave it unowned, the default bow
			// equipped and gold at 100.
			Assert.True(On(shop, "m_buyButton") && !SceneContent.Get<SGUIButton>(shop, "m_buyButton").isEnabled && !On(shop, "m_equipButton"));
			game.Run("press " + Weapons + "BuyWeapon");
			Bows.EquipWeapon(Bow("bow_bamboo").GetWeaponDefinition());
			Assert.False(Bows.HasWeapon("bow_bamboo"));
			Assert.Equal("bow_default", Bows.GetEquippedWeapon().ID);
			Assert.Equal(100, Gold);
		}
	}

	[Fact]
	public void SpendAchievementsCountGoldAndCrystalsApart()
	{
		using (TestGame game = WorldMap(7, 10, 40))
		{
			Open(game, Weapons);
			Scroll(game, "bow_simple");
			game.Run("press " + Weapons + "BuyWeapon");
			Scroll(game, "bow_willow");
			game.Run("press " + Weapons + "BuyWeapon");
			// bow_simple uses all 10 gold and bow_willow all 40 crystals; both gold counters read
			// 10 and both crystal counters 40, so each currency feeds only its own counters.
			Assert.Equal(new[] { 10, 10, 40, 40 }, new[] { "spend_gold1", "spend_gold7", "spend_crystals2", "spend_crystals7" }.Select(Progress));
			Assert.Equal(new[] { 0, 0 }, new[] { Gold, Player.GetCurrency(ECurrencyType.HardCurrency) });
		}
	}

	[Fact]
	public void BackKeyWaitsForEachShopsTutorial()
	{
		using (TestGame game = WorldMap(1, 10))
		{
			Open(game, Skills);
			// Back is ignored until the buy-first-spell tutorial is marked completed, after which
			// it closes the shop.
			game.Run("press GameSceneManager.KeyBack");
			Assert.True(Shown(Skills));
			TutorialManager.GetInstance().SetTutorialCompleted("tutorial8_forest1_buy_first_spell");
			game.Run("press GameSceneManager.KeyBack");
			Assert.False(Shown(Skills));

			Open(game, Weapons);
			// The weapons shop also ignores back at first; once a bow is bought and the shop is
			// left, reopening it lets back close it.
			game.Run("press GameSceneManager.KeyBack");
			Assert.True(Shown(Weapons));
			Scroll(game, "bow_simple");
			game.Run("press " + Weapons + "BuyWeapon", "press " + Weapons + "GoBackToWorldScreen");
			Open(game, Weapons);
			game.Run("press GameSceneManager.KeyBack");
			Assert.False(Shown(Weapons));
		}
	}

	[Fact]
	public void TabsShowOneSetAndThePremiumKeyTileItsDescription()
	{
		using (TestGame game = WorldMap(1, 0))
		{
			GameObject[] sets = SkillsShop();
			UIScreen_ShopSkills shop = Scene<UIScreen_ShopSkills>();
			// Set before opening so the premium key tile is available to select.
			GameData.GetInstance().HasPremiumKey = true;
			Open(game, Skills);
			game.Run("press " + Skills + "SelectTab Spells");
			// On the Spells tab only the second set is active.
			Assert.Equal(new[] { false, true }, sets.Select(s => s.activeSelf));
			game.Run("press " + Skills + "SelectTab Skills", "press " + Skills + "SelectPremiumKey premiumKey");
			Assert.Contains("m_titleLabel: PREMIUM_KEY\n", game.Screen());
			Assert.True(On(shop, "m_premiumKeyDescLabel"));
			// Deselecting removes the title label and hides the premium key description.
			game.Run("press " + Skills + "DeselectSkill");
			Assert.DoesNotContain("m_titleLabel", game.Screen());
			Assert.False(On(shop, "m_premiumKeyDescLabel"));
		}
	}

	[Fact]
	public void WithNoBowEquippedTheFirstBowBoughtIsEquipped()
	{
		using (TestGame game = WorldMap(1, 30))
		{
			// Clears the inventory's equipped weapon directly, a state the normal shop flow does
			// not produce.
			SceneContent.Set(Bows, "m_equippedWeapon", null);
			Open(game, Weapons);
			Scroll(game, "bow_simple");
			// Run returns the command output, which must contain no exception while buying and
			// equipping with no weapon equipped.
			Assert.DoesNotContain("Exception", game.Run("press " + Weapons + "BuyWeapon", "press " + Weapons + "EquipWeapon"));
			Assert.True(On(Bow("bow_simple"), "m_equippedLabel"));
			Assert.Equal("bow_simple", Bows.GetEquippedWeapon().ID);
		}
	}
}
