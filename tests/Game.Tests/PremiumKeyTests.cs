/*
 * Tests of the premium key purchase. Each test drives a TestGame with scripted presses and waits,
 * then checks the rendered screen text, the GameData singleton and the save file. OnTheMap creates
 * a profile and enters the map before any popup is opened. Store state changed through
 * SetProductOwnedForTest and the inventory's product list is reset in finally blocks, so the next
 * test starts with the product not owned and no store products. Assertions inside a Restart read
 * the data as it was reloaded from the save.
 */
using Xunit;

public class PremiumKeyTests
{
	/// <summary>
	/// Store identifier of the premium key product, used both in the simulated billing answer and
	/// to mark the product as owned.
	/// </summary>
	private const string Sku = Popup_PremiumKey.PREMIUM_KEY_STORE_ID;
	/// <summary>
	/// Script run after `new TestGame()`: it creates profile "Bob", presses Play and waits long
	/// enough for the forest map to be shown.
	/// </summary>
	private static readonly string[] OnTheMap = { "press GameData.CreateNewProfile Bob", "wait 2", "press UIScreen_MainMenu.OnPressedPlay", "wait 5" };

	/// <summary>
	/// Returns the current player's balances as [soft, hard], so a single array assertion such as
	/// {4000, 200} checks both.
	/// </summary>
	private static int[] Currency()
	{
		GameDataPlayer player = GameData.GetInstance().GetPlayerData();
		return new[] { player.GetCurrency(ECurrencyType.SoftCurrency), player.GetCurrency(ECurrencyType.HardCurrency) };
	}

	[Fact]
	public void TheUnpaidStoreRefusesThePurchase()
	{
		// Here the store never answers, so the pack labels show what the popup would grant while
		// the player's balances stay at zero.
		using (var game = new TestGame())
		{
			game.Run(OnTheMap);
			game.Run("press GameSceneManager.ShowPopup Popup_PremiumKey", "wait 1", "press Popup_PremiumKey.BuyPremiumKey", "wait 1");

			// Carriage returns are removed so the expected block, written with "\n" only, matches
			// whatever line endings the screen text uses.
			string screen = game.Screen().Replace("\r", "");
			Assert.Contains("Popup_PremiumKey\n  m_softCurrencyLabel: 4000\n  m_hardCurrencyLabel: 200\n  m_premiumKeyPrice: #£1.14#\n", screen);
			Assert.False(GameData.GetInstance().HasPremiumKey || GameData.GetInstance().HasReceivedPremiumKeyReward);
			Assert.Equal(new[] { 0, 0 }, Currency());
		}
	}

	[Fact]
	public void APurchaseTheStoreConfirmsGrantsKeyPackAndConfirmation()
	{
		using (var game = new TestGame())
		{
			game.Run(OnTheMap);
			game.Run("press GameSceneManager.ShowPopup Popup_PremiumKey", "wait 1");
			// The store's answer to a paid purchase, given by the test.
			AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK, "paid", Sku));
			// One second lets the popup react to the OK billing result passed in just above.
			game.Wait(1);

			GameData data = GameData.GetInstance();
			Assert.True(data.HasPremiumKey && data.HasReceivedPremiumKeyReward);
			// A level-1 player on the forest map gets the first tier of the pack, 4000 soft and
			// 200 hard, as listed in ThePackGrowsWithTheRegionAndProgress.
			Assert.Equal(new[] { 4000, 200 }, Currency());
			string screen = game.Screen();
			Assert.Contains("m_title: POPUP_PREMIUM_KEY_PURCHASED_TITLE", screen);
			// The confirmation popup replaces the premium key popup rather than stacking on it.
			Assert.DoesNotContain("Popup_PremiumKey", screen);

			// Closing the confirmation runs the top bar up to the new amounts.
			game.Run("press Popup_Simple.PressPositiveButton", "wait 1");
			screen = game.Screen().Replace("\r", "");
			// After the confirmation closes, the forest scene is the first thing on screen and its
			// labels already show the new balances.
			Assert.StartsWith("Scene_Forest\n  m_softCurrencyLabel: 4000\n  m_hardCurrencyLabel: 200\n", screen);
			Assert.DoesNotContain("Popup_", screen);

			// It was saved at once.
			using (game.Restart())
			{
				// These values come from the reloaded save, so the flag and the balances were
				// written at purchase time.
				Assert.True(GameData.GetInstance().HasReceivedPremiumKeyReward);
				Assert.Equal(new[] { 4000, 200 }, Currency());
			}
		}
	}

	[Fact]
	public void AKeySavedWithoutThePurchaseIsClearedByTheStoreAfterTheSavesLoad()
	{
		// The game is disposed before the file is edited, so the edit is made after the profile
		// has been saved.
		var first = new TestGame();
		using (first)
			first.Run("press GameData.CreateNewProfile Bob", "press GameData.SaveGame");
		string file = System.IO.Path.Combine(first.DataDir, "save_main.dat");
		// Flips the saved flag by matching the key's exact serialized text in the JSON save.
		System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("\"GameData.HasPremiumKey\": false", "\"GameData.HasPremiumKey\": true"));

		using (var game = first.Restart())
		{
			game.Run("press GameData.SaveGame");
			// The save loads with the flag set, but the store has no owned product, so the flag
			// ends up false.
			Assert.False(GameData.GetInstance().HasPremiumKey);
			Assert.Contains("\"GameData.HasPremiumKey\": false", System.IO.File.ReadAllText(file));
		}
	}

	[Fact]
	public void TheStoreRestoresTheKeyAndTheMapGrantsThePackOnce()
	{
		TestGame first = new TestGame();
		// Taken before any game starts because the product list is filled between the two games
		// and cleared in the finally block.
		AndroidInventory store = AndroidInAppPurchaseManager.instance.Inventory;
		using (first)
		{
			// A player past level 1, from an earlier start without the key.
			first.Run("press GameData.CreateNewProfile Bob", "wait 2");
			// Adding exactly the experience needed after level 1 moves the player past level 1; a
			// level-1 player receives no pack (see the key test below).
			GameData.GetInstance().GetPlayerData().AddExperience(SkillSystem.GetNextLevelExperience(1));
			GameData.GetInstance().SaveGame();
		}
		AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku);
		// Gives the store a localized price, which the popup is expected to show instead of its
		// own text (checked at the end of this game).
		store.products.Add(new GoogleProductTemplate { SKU = Sku, LocalizedPrice = "0,99 €" });
		try
		{
			using (var game = first.Restart())
			{
				Assert.True(GameData.GetInstance().HasPremiumKey);
				// The restored key has been recognised at load time, but the pack is only granted
				// once the map is entered.
				Assert.False(GameData.GetInstance().HasReceivedPremiumKeyReward);
				game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 5");
				Assert.Contains("m_title: POPUP_PREMIUM_KEY_PURCHASED_TITLE", game.Screen());
				Assert.Equal(new[] { 4000, 200 }, Currency());
				// The grant also sets the reward flag, which is what stops a second grant.
				Assert.True(GameData.GetInstance().HasReceivedPremiumKeyReward);

				game.Run("press GameSceneManager.ShowPopup Popup_PremiumKey", "wait 1");
				Assert.Contains("m_premiumKeyPrice: 0,99 €", game.Screen());
			}
			using (var game = first.Restart())
			{
				// The second restart reloads a save that already holds the reward flag, so
				// entering the map shows no popup and the balances are unchanged.
				game.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 5");
				Assert.DoesNotContain("Popup_", game.Screen());
				Assert.Equal(new[] { 4000, 200 }, Currency());
			}
		}
		finally
		{
			AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku, false);
			store.products.Clear();
		}
	}

	[Fact]
	public void ThePackGrowsWithTheRegionAndProgress()
	{
		using (var game = new TestGame())
		{
			game.Run("press GameData.CreateNewProfile Bob");
			GameDataLevel levels = GameData.GetInstance().LevelData;
			// World, level reached (completed), soft and hard pack.
			var tiers = new (string, string, int, int)[]
			{
				("Scene_Forest", null, 4000, 200), ("Scene_Forest", "S1F5A", 8000, 400), ("Scene_Forest", "S1F7B", 10000, 550),
				("Scene_Swamp", null, 18000, 900), ("Scene_ElvenForest", null, 40000, 1600), ("Scene_ElvenForest", "S4EF5A", 60000, 1800),
				("Scene_DeadForest", null, 100000, 2500), ("Scene_DeadForest", "S5DF5B", 150000, 3300),
				("Scene_Inferno", null, 200000, 7000), ("Scene_Inferno", "S6I6B", 300000, 10000), ("Scene_Inferno", "S6I8", 400000, 15000),
			};
			// The same level data is used for every row, so completed levels accumulate from tier
			// to tier; each row adds at most one completed level to the progress of the rows
			// before it.
			foreach (var (world, level, soft, hard) in tiers)
			{
				levels.SetCurrentWorldID(world);
				if (level != null)
					levels.SetLevelCompleted(level);
				Popup_PremiumKey.GetPremiumKeyCurrency(out int s, out int h);
				// Comparing whole tuples puts the world and level into a failure message, which
				// shows the failing tier.
				Assert.Equal((world, level, soft, hard), (world, level, s, h));
			}
		}
	}

	[Fact]
	public void TheKeyRaisesRewardsBy20PercentAndStopsInterstitials()
	{
		AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku);
		try
		{
			using (var game = new TestGame())
			{
				game.Run(OnTheMap);
				GameData data = GameData.GetInstance();
				GameDataPlayer player = data.GetPlayerData();
				// A player at level 1 gets the reward mark but no pack.
				Assert.True(data.HasPremiumKey && data.HasReceivedPremiumKeyReward);
				Assert.Equal(new[] { 0, 0 }, Currency());
				Assert.DoesNotContain("Popup_", game.Screen());

				// The key alone gives a factor of 1.2, which is a 20% bonus; the comparison uses 4
				// decimal places.
				Assert.Equal(1.2f, player.GetSoftCurrencyRewardMultiplier(), 4);
				Assert.Equal(1.2f, player.GetHardCurrencyRewardMultiplier(), 4);
				Assert.Equal(1.2f, player.GetExperienceRewardMultiplier(), 4);
				player.GiveSkill(SkillSystem.ID_SKILL_GOLD_HUNTER);
				float skill = SkillSystem.GetSkillValue(SkillSystem.ID_SKILL_GOLD_HUNTER);
				// The skill's percentage and the key's 20 are added before dividing, so a skill
				// value of 10 gives 1 + 30/100 = 1.3 and not 1.1 × 1.2.
				Assert.Equal(1f + (skill + 20f) / 100f, player.GetSoftCurrencyRewardMultiplier(), 4);
				data.LevelData.SetLevelCompleted("S1F3");
				// Completing S1F3 is the condition for interstitials in ResultsTests, so a false
				// result here comes from the key.
				Assert.False(data.CanShowInterstitials());
				Assert.Equal(0, Popup_Rewards.GetAvailableRewardsCount());

				// As the store sets it when it no longer has the purchase.
				data.HasPremiumKey = false;
				// Without the key only the skill remains, for example 1 + 10/100 = 1.1.
				Assert.Equal(1f + skill / 100f, player.GetSoftCurrencyRewardMultiplier(), 4);
				Assert.Equal(1f, player.GetHardCurrencyRewardMultiplier());
				Assert.True(data.CanShowInterstitials());
			}
		}
		finally
		{
			// Resets the owned state even when an assertion fails, since later tests expect the
			// product not to be owned.
			AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku, false);
		}
	}
}
