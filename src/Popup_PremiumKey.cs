/*
 * Popup that sells a premium key through the Android in-app purchase manager. On enable it
 * computes bonus soft and hard currency from the current world and progress, shows them with the
 * price, and subscribes to purchase results; on disable it unsubscribes. A successful purchase, or
 * a debug call with no result, sets the key flags, adds the cached bonus, saves, and replaces this
 * popup with a confirmation whose button refreshes the top bar. A static one-shot event is then
 * fired and cleared.
 */
using RENNOTIA.Debugging;
using UnityEngine;

public class Popup_PremiumKey : Popup
{
	public const string PREMIUM_KEY_STORE_ID = "td2ranger_premiumkey";

	/// <summary>
	/// Static price text, copied as-is into the price label on every enable.
	/// </summary>
	public static string PremiumKeyPrice = "#£1.14#";

	[SerializeField]
	private UILabel m_softCurrencyLabel;

	[SerializeField]
	private UILabel m_hardCurrencyLabel;

	[SerializeField]
	private UILabel m_premiumKeyPrice;

	/// <summary>
	/// Set by OnEnable; the purchase handler adds these exact cached amounts, so the reward matches
	/// what the popup displayed.
	/// </summary>
	private int m_softCurrencyPremium;

	private int m_hardCurrencyPremium;

	/// <summary>
	/// One-shot listener: it runs after a successful reward and is then set to null, so each
	/// registration fires at most once.
	/// </summary>
	public static EventDelegate OnPremiumKeyPurchasedEvent;

	public override void OnEnable()
	{
		base.OnEnable();
		GetPremiumKeyCurrency(out m_softCurrencyPremium, out m_hardCurrencyPremium);
		m_softCurrencyLabel.text = m_softCurrencyPremium.ToString();
		m_hardCurrencyLabel.text = m_hardCurrencyPremium.ToString();
		m_premiumKeyPrice.text = PremiumKeyPrice;
		// Paired with the removal in OnDisable; without that pairing each reopening would add
		// another handler, and one purchase would grant the reward several times.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
	}

	private void OnProductPurchased(BillingResult result)
	{
		OnPremiumKeyPurchased(result);
	}

	public void BuyPremiumKey()
	{
		global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:BuyPremiumKey, Purchasing Premium Key in STORE");
		// Uses the same id as PREMIUM_KEY_STORE_ID; the outcome reaches OnProductPurchased through
		// the event subscribed in OnEnable.
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase("td2ranger_premiumkey");
	}

	/// <summary>
	/// Picks the amounts by the current world, then by progress inside it, testing the higher tier
	/// first. Example: in Scene_Forest with S1F7B unlocked it returns 10000/550, even if the S1F5
	/// condition also holds. A null GameData or any unlisted world leaves 0/0, and Scene_Swamp
	/// always gives 18000/900.
	/// </summary>
	public static void GetPremiumKeyCurrency(out int softCurrency, out int hardCurrency)
	{
		softCurrency = 0;
		hardCurrency = 0;
		GameData instance = GameData.GetInstance();
		if (instance == null)
		{
			return;
		}
		GameDataLevel levelData = instance.LevelData;
		if (levelData.GetCurrentWorldID() == "Scene_Forest")
		{
			if (levelData.IsLevelUnlocked("S1F7A", 1) || levelData.IsLevelUnlocked("S1F7B", 1))
			{
				softCurrency = 10000;
				hardCurrency = 550;
			}
			else if (levelData.IsLevelCompleted("S1F5A") || levelData.IsLevelUnlocked("S1F5B", 1))
			{
				softCurrency = 8000;
				hardCurrency = 400;
			}
			else
			{
				softCurrency = 4000;
				hardCurrency = 200;
			}
		}
		else if (levelData.GetCurrentWorldID() == "Scene_Swamp")
		{
			softCurrency = 18000;
			hardCurrency = 900;
		}
		else if (levelData.GetCurrentWorldID() == "Scene_ElvenForest")
		{
			if (levelData.IsLevelUnlocked("S4EF5A", 1) || levelData.IsLevelUnlocked("S4EF5B", 1))
			{
				softCurrency = 60000;
				hardCurrency = 1800;
			}
			else
			{
				softCurrency = 40000;
				hardCurrency = 1600;
			}
		}
		else if (levelData.GetCurrentWorldID() == "Scene_DeadForest")
		{
			if (levelData.IsLevelUnlocked("S5DF5A", 1) || levelData.IsLevelUnlocked("S5DF5B", 1))
			{
				softCurrency = 150000;
				hardCurrency = 3300;
			}
			else
			{
				softCurrency = 100000;
				hardCurrency = 2500;
			}
		}
		else if (levelData.GetCurrentWorldID() == "Scene_Inferno")
		{
			// Inferno has three tiers: S6I8 unlocked gives 400000/15000; otherwise S6I6A or S6I6B
			// gives 300000/10000; otherwise 200000/7000.
			if (levelData.IsLevelUnlocked("S6I8", 1))
			{
				softCurrency = 400000;
				hardCurrency = 15000;
			}
			else if (levelData.IsLevelUnlocked("S6I6A", 1) || levelData.IsLevelUnlocked("S6I6B", 1))
			{
				softCurrency = 300000;
				hardCurrency = 10000;
			}
			else
			{
				softCurrency = 200000;
				hardCurrency = 7000;
			}
		}
	}

	public void OnPremiumKeyPurchased(BillingResult result, bool isDebug = false)
	{
		// With a BillingResult, success comes only from result.isSuccess and isDebug is ignored;
		// with a null result, isDebug alone decides. A null result outside debug therefore grants
		// nothing.
		bool flag = isDebug;
		if (result != null)
		{
			flag = result.isSuccess;
			if (result.isSuccess)
			{
				global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = SUCCESS");
				global::RENNOTIA.Debugging.Debug.LogCrashlytics("Popup_PremiumKey:OnPremiumKeyPurchased purchased with result = SUCCESS");
			}
			else
			{
				global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = FAILED");
				global::RENNOTIA.Debugging.Debug.LogCrashlytics("Popup_PremiumKey:OnPremiumKeyPurchased purchased with result = FAILED");
			}
			global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, Purchased Response: " + result.response + " " + result.message);
		}
		else if (isDebug)
		{
			global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = SUCCESS");
		}
		if (!flag)
		{
			return;
		}
		global::RENNOTIA.Debugging.Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, isSucces = " + flag);
		GameData instance = GameData.GetInstance();
		GameDataPlayer playerData = instance.GetPlayerData();
		// Both flags and both currency additions are set before the single SaveGame, so they are
		// persisted together.
		instance.HasPremiumKey = true;
		playerData.AddCurrency(ECurrencyType.SoftCurrency, m_softCurrencyPremium);
		playerData.AddCurrency(ECurrencyType.HardCurrency, m_hardCurrencyPremium);
		instance.HasReceivedPremiumKeyReward = true;
		instance.SaveGame();
		// DisplayPurchaseConfirmation is handed to ClosePopup, so the confirmation follows the
		// closing of this popup.
		GameSceneManager.GetInstance().ClosePopup(DisplayPurchaseConfirmation);
		if (OnPremiumKeyPurchasedEvent != null)
		{
			OnPremiumKeyPurchasedEvent.Execute();
			OnPremiumKeyPurchasedEvent = null;
		}
	}

	/// <summary>
	/// Popup_Simple is configured through static Popup_Base fields, so they must be set before
	/// ShowPopup; its single button then runs UpdateCurrency.
	/// </summary>
	private void DisplayPurchaseConfirmation(SSController ctrl = null)
	{
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_TITLE");
		Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_MESSAGE");
		Popup_Base.SingleButton = true;
		Popup_Base.OnClickPositive = UpdateCurrency;
		GameSceneManager.GetInstance().ShowPopup("Popup_Simple", null);
	}

	/// <summary>
	/// The top bar is refreshed only once the confirmation is accepted, using the same cached
	/// amounts that were granted.
	/// </summary>
	private void UpdateCurrency()
	{
		UITopBar topBar = UIScreen.GetTopBar();
		topBar.UpdateCurrency(ECurrencyType.SoftCurrency, m_softCurrencyPremium, 0.5f);
		topBar.UpdateCurrency(ECurrencyType.HardCurrency, m_hardCurrencyPremium, 0.5f);
	}
}
