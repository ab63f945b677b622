/*
 * Connects to the in-app billing store and records whether the premium key was bought. Initialise
 * subscribes to the billing-setup event and starts loading the store. OnBillingConnected then
 * requests product details. OnRetriveProductsFinished writes the purchase flag into GameData and
 * the localised price into Popup_PremiumKey. The two flags are shared across these callbacks:
 * m_isInitialising blocks re-entry while a request chain is in flight, and m_isInitialised stops
 * further attempts after a successful fetch. A failure at either step clears m_isInitialising so a
 * later call can retry.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    private static IAPManager s_instance;

    private bool m_isInitialised;
    private bool m_isInitialising;

    public static IAPManager GetInstance() { return s_instance; }

	private void Awake () 
    {
		if (s_instance == null)
		{
			s_instance = this;
			// Only the first instance becomes the singleton and survives scene loads; a later
			// instance still resets its own flags and calls Initialise.
			DontDestroyOnLoad(this);
		}
		
		m_isInitialised = false;
		m_isInitialising = false;
        Initialise();
	}

    /// <summary>
    /// Unity calls this on both pause and resume, so a start that failed or had no network is tried
    /// again when the player returns to the app.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if(!m_isInitialised && !m_isInitialising)
        {
            Initialise();
        }
    }
	
	public void Initialise()
    {
        RENNOTIA.Debugging.Debug.Log("IAPManager:Initialise, m_isIAPInitialising = " + m_isInitialising);
        RENNOTIA.Debugging.Debug.Log("IAPManager:Initialise, m_isIAPInitialised = " + m_isInitialised);

        // Skipping while offline leaves both flags false, which is what lets OnApplicationPause
        // try again later.
        if (!m_isInitialised && !m_isInitialising && Application.internetReachability != NetworkReachability.NotReachable)
        {
            m_isInitialising = true;
        	RENNOTIA.Debugging.Debug.LogCrashlytics("IAPManager:Initialise Loading Store");
        	AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        	AndroidInAppPurchaseManager.instance.LoadStore();
            RENNOTIA.Debugging.Debug.Log("IAPManager:Initialise, initialise IAP Store Manager");
        }
	}
	
	private void OnBillingConnected(BillingResult result)
    {
		// Each handler unsubscribes itself first, so every Initialise attempt adds one
		// subscription and a retry does not trigger the callback twice.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinished;
        	RENNOTIA.Debugging.Debug.LogCrashlytics("IAPManager:OnBillingConnected Retriving Product Details");
			AndroidInAppPurchaseManager.instance.RetrieveProducDetails();
		}
        else
        {
            // Clearing only this flag puts the manager back in its starting state, so the next
            // Initialise call can start over.
            m_isInitialising = false;
		}

        RENNOTIA.Debugging.Debug.Log("IAPManager:OnBillingConnected, Connection Response: " + result.response + " " + result.message);
	}

	private void OnRetriveProductsFinished(BillingResult result) 
    {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinished;
		
		if (result.isSuccess)
        {
			AndroidInventory inventory = AndroidInAppPurchaseManager.instance.Inventory;

            RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, Connection Response: " + result.response + " " + result.message);
            RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, Success Billing init complete inventory contains: " + inventory.purchases.Count + " products");

            GameData gameData = GameData.GetInstance();
            
            if (inventory.IsProductPurchased("td2ranger_premiumkey"))
            {
                gameData.HasPremiumKey = true;
            	RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, Player has PREMIUM KEY");
            }
            else
            {
                gameData.HasPremiumKey = false;
            	RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, Player does not have PREMIUM KEY");
            }
            
            RENNOTIA.Debugging.Debug.LogCrashlytics("IAPManager:OnRetriveProductsFinished Gets Product Details");

			GoogleProductTemplate productDetails = inventory.GetProductDetails("td2ranger_premiumkey");
			if (productDetails != null)
            {
				Popup_PremiumKey.PremiumKeyPrice = productDetails.LocalizedPrice;
				RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, found: td2ranger_premiumkey");
                RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, price is: " + Popup_PremiumKey.PremiumKeyPrice);
			}
            else
            {
				RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, couldn't find: td2ranger_premiumkey");
			}

			// Only this success path sets the flag, and once it is set Initialise makes no further
			// attempts.
			m_isInitialised = true;
		}

	    m_isInitialising = false;
		RENNOTIA.Debugging.Debug.Log("IAPManager:OnRetriveProductsFinished, Connection Response: " + result.response + " " + result.message);
	}

    public bool IsInitialised() { return m_isInitialised; }

    public bool IsInitialising() { return m_isInitialising; }
}
