using System;
using Xunit;

public class PremiumKeyTests
{
	private const string Sku = Popup_PremiumKey.PREMIUM_KEY_STORE_ID;

	[Fact]
	public void Explore()
	{
		using (var game = new TestGame())
		{
			GameData data = GameData.GetInstance();
			Console.WriteLine(game.Run("press GameData.CreateNewProfile Bob", "wait 2", "press UIScreen_MainMenu.OnPressedPlay", "wait 5", "press GameSceneManager.ShowPopup Popup_PremiumKey", "wait 1", "screen"));
			GameDataPlayer player = data.GetPlayerData();
			Console.WriteLine(player.GetCurrency(ECurrencyType.SoftCurrency) + " " + player.GetCurrency(ECurrencyType.HardCurrency) + " " + data.HasPremiumKey + data.HasReceivedPremiumKeyReward);
			AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK, "ok", Sku));
			Console.WriteLine(game.Run("wait 1", "screen"));
			Console.WriteLine(player.GetCurrency(ECurrencyType.SoftCurrency) + " " + player.GetCurrency(ECurrencyType.HardCurrency) + " " + data.HasPremiumKey + data.HasReceivedPremiumKeyReward);
			Console.WriteLine(game.Run("press Popup_Simple.PressPositiveButton", "wait 1", "screen"));
		}
		AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku);
		try
		{
			using (var game = new TestGame())
			{
				GameData data = GameData.GetInstance();
				Console.WriteLine("key " + data.HasPremiumKey);
				game.Run("press GameData.CreateNewProfile Bob", "wait 2");
				data.GetPlayerData().AddExperience(5000);
				data.SaveGame();
				Console.WriteLine("level " + data.GetPlayerData().GetLevel() + " " + data.HasReceivedPremiumKeyReward);
				using (var second = game.Restart())
				{
					data = GameData.GetInstance();
					GameDataPlayer player = data.GetPlayerData();
					Console.WriteLine("2: key " + data.HasPremiumKey + data.HasReceivedPremiumKeyReward + player.GetLevel() + " " + player.GetCurrency(ECurrencyType.SoftCurrency));
					Console.WriteLine(second.Run("press UIScreen_MainMenu.OnPressedPlay", "wait 5", "screen"));
					Console.WriteLine("2: key " + data.HasPremiumKey + data.HasReceivedPremiumKeyReward + player.GetLevel() + " " + player.GetCurrency(ECurrencyType.SoftCurrency));
					Console.WriteLine(second.Run("press Popup_Simple.PressPositiveButton", "wait 2", "screen", "press GameScene_WorldMap_Forest.GoToMainMenu", "wait 5", "screen", "press UIScreen_MainMenu.OnPressedPlay", "wait 5", "screen"));
					Console.WriteLine("3: key " + data.HasPremiumKey + data.HasReceivedPremiumKeyReward + player.GetLevel() + " " + player.GetCurrency(ECurrencyType.SoftCurrency));
					AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku, false);
					using (var third = second.Restart())
						Console.WriteLine("4: key " + GameData.GetInstance().HasPremiumKey + GameData.GetInstance().HasReceivedPremiumKeyReward);
				}
			}
		}
		finally
		{
			AndroidInAppPurchaseManager.SetProductOwnedForTest(Sku, false);
		}
	}
}
