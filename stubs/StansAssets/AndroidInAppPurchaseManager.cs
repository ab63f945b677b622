// Stand-in for Stan's Android billing (AndroidInAppPurchaseManager, BillingResult, AndroidInventory, product/purchase templates):
// the store answers its setup and its product request each a few seconds of stepped time after it is asked, as a store does over
// the network (real time: a paused game does not hold it up), but nothing is ever purchased;
// only a test may mark a product owned (SetProductOwnedForTest).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_ERROR = 6;
	private const float AnswerSeconds = 4f;

	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };

	private static AndroidInventory s_inventory = new AndroidInventory();

	public AndroidInventory Inventory { get { return s_inventory; } }

	public void LoadStore()
	{
		StartCoroutine(AnswerLater(() => ActionBillingSetupFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK, "Setup successful."))));
	}

	public void RetrieveProducDetails()
	{
		StartCoroutine(AnswerLater(() => ActionRetrieveProducsFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK, "Inventory refresh done."))));
	}

	private IEnumerator AnswerLater(Action answer)
	{
		for (float waited = 0; waited < AnswerSeconds; waited += Time.unscaledDeltaTime)
			yield return null;
		answer();
	}

	public void Purchase(string SKU)
	{
		Debug.Log("AndroidInAppPurchaseManager: purchase of " + SKU + " not made (no store here)");
		ActionProductPurchased(new BillingResult(BILLING_RESPONSE_RESULT_ERROR, "Purchase failed: no store", SKU));
	}

	/// <summary>
	/// For tests only (nothing in the game calls it): marks the product owned (or no longer owned) in the store inventory.
	/// The inventory is static, so it outlives Engine.Reset: set it before GameHost.Start to have IAPManager restore it.
	/// </summary>
	public static void SetProductOwnedForTest(string sku, bool owned = true)
	{
		s_inventory.purchases.RemoveAll(p => p.SKU == sku);
		if (owned)
			s_inventory.purchases.Add(new GooglePurchaseTemplate { SKU = sku });
	}
}

public class BillingResult
{
	public BillingResult(int response, string message, string sku = null)
	{
		this.response = response;
		this.message = message;
		if (sku != null)
			purchase = new GooglePurchaseTemplate { SKU = sku };
	}

	public int response { get; private set; }
	public string message { get; private set; }
	public GooglePurchaseTemplate purchase { get; private set; }
	public bool isSuccess { get { return response == AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInventory
{
	public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
	public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

	public bool IsProductPurchased(string SKU) { return purchases.Exists(p => p.SKU == SKU); }

	/// <summary>Null: no product is registered with this store.</summary>
	public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }
}

public class GoogleProductTemplate
{
	public string SKU;
	public string LocalizedPrice;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}
