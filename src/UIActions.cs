/*
 * Singleton facade that UI code calls to spend currency, navigate screens and pop-ups through
 * SGSceneManager, and trigger intervention and tutorial checks. Spending checks the balance,
 * animates the top bar, deducts through player data and updates the spend achievements.
 * CheckForInterventions gives interventions priority. Tutorials are checked at once only if no
 * intervention became active; otherwise they are checked when an intervention ends.
 */
using UnityEngine;

/**
 * @class UIActions
 */
public class UIActions : Singleton<UIActions>
{
	//------------
	// LOAD
	//------------
	
	// --------------------------------------------
	// SpendCurrency
	// --------------------------------------------
	public bool SpendCurrency (ECurrencyType type, int amount)
	{
		GameDataPlayer playerData;
		int currency;
		
		playerData = GameData.GetInstance().GetPlayerData();
		currency = playerData.GetCurrency(type);
		
		// With 300 gold, spending 120 animates the top bar from 300 to 180 over 0.5 s, deducts 120
		// and returns true. Spending 400 changes nothing and returns false.
		if (currency >= amount)
		{
            UITopBar topBar = UIScreen.GetTopBar();
            
            // When there is no top bar, only the data changes.
            if (topBar != null)
            {
                topBar.AnimateCurrency(type, currency, currency - amount, 0.5f);
            }

            playerData.AddCurrency(type, -amount);

            // A zero amount succeeds but leaves the achievements unchanged.
            if (amount > 0)
            {
                UpdateSpendAchievements(type, amount);
            }

			return true;
		}
		
		return false;
	}
	
	// --------------------------------------------
	// GoToScreen
	// --------------------------------------------
	public void GoToScreen (string sceneID, UnityEngine.Object data, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		SGSceneManager.GetInstance().GoToScreen(sceneID, data, onActive, onDeactive);
	}
	
	public void GoToScreen (string sceneID)
	{
		// Navigates with no data and no callbacks, the same as calling the longer overload with
		// only the screen ID.
		SGSceneManager.GetInstance().GoToScreen(sceneID, null, null, null);
	}
	
	// --------------------------------------------
	// IsScreenActive
	// --------------------------------------------
	public bool IsScreenActive (string sceneID)
	{
		return SGSceneManager.GetInstance().IsScreenActive(sceneID);
	}
	
	// --------------------------------------------
	// IsPopUpActive
	// --------------------------------------------
	public bool IsPopUpActive (string dialogID)
	{
		return SGSceneManager.GetInstance().IsPopUpActive(dialogID);
	}
	
	// --------------------------------------------
	// IsAnyPopUpActive
	// --------------------------------------------
	public bool IsAnyPopUpActive ()
	{
		return SGSceneManager.GetInstance().IsAnyPopUpActive();
	}
	
	// --------------------------------------------
	// IsLoadingScreenActive
	// --------------------------------------------
	public bool IsLoadingScreenActive ()
	{
		return SGSceneManager.GetInstance().IsLoadingScreenActive();
	}
	
	// --------------------------------------------
	// ReEnterScreen
	// --------------------------------------------
	public void ReEnterScreen (UnityEngine.Object data = null)
	{
		// Enters the current screen again through SGSceneManager.Reset, passing the given data and
		// no callbacks.
		SGSceneManager.GetInstance().Reset(data, null, null);
	}
	
	// --------------------------------------------
	// GoBackToPreviousScreen
	// --------------------------------------------
	public void GoBackToPreviousScreen (UnityEngine.Object data = null)
	{
		SGSceneManager.GetInstance().GoBackToPreviousScreen(data, null, null);
	}
	
	// --------------------------------------------
	// ClosePopUp
	// --------------------------------------------
	public void ClosePopUp ()
	{
		SGSceneManager.GetInstance().ClosePopup(null);
	}

    // --------------------------------------------
    // CheckForInterventions
    // --------------------------------------------
    public void CheckForInterventions()
    {
        if (!SGSceneManager.GetInstance().IsMainMenuActive())
        {
            InterventionManager interventionManager = InterventionManager.GetInstance();
            // The end handler is added before the check and removes itself when it runs, so each
            // intervention end triggers one tutorial check.
            interventionManager.AddOnInterventionEnd(OnInterventionEnd);
            interventionManager.CheckForInterventions();

            // When no intervention is active, tutorials are checked right away. The handler still
            // stays registered until an intervention ends.
            if (!interventionManager.IsIntereventionActive())
            {
                TutorialManager.GetInstance().CheckForTutorials();
            }
        }
    }

    public void CheckForTutorials()
    {
        TutorialManager.GetInstance().CheckForTutorials();
    }

    private void OnInterventionEnd()
    {
        TutorialManager.GetInstance().CheckForTutorials();

        InterventionManager interventionManager = InterventionManager.GetInstance();
        interventionManager.RemoveOnInterventionEnd(OnInterventionEnd);
    }

    private void UpdateSpendAchievements(ECurrencyType currencyType, int cost)
    {   
        // Gold
        if (currencyType == ECurrencyType.Gold)
        {
            // Each of the seven tiers receives the whole amount, so one purchase counts towards
            // all of them at once.
            SGAchievementsManager.Instance.IncrementProgress("spend_gold1", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold2", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold3", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold4", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold5", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold6", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_gold7", cost);
        }
        // Crystals
        else
        {
            // Every currency type other than Gold is counted towards these crystal achievements.
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals1", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals2", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals3", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals4", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals5", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals6", cost);
            SGAchievementsManager.Instance.IncrementProgress("spend_crystals7", cost);
        }
    }

	//------------
	// GETTERS / SETTERS
	//------------
	
	// --------------------------------------------
	// GetInstance
	// --------------------------------------------
	new public static UIActions GetInstance()
	{
		// Hides the base class's GetInstance with a version typed as UIActions, read from the
		// shared mInstance field.
		return Singleton<UIActions>.mInstance as UIActions;
	}
}
