/*
 * Mirrors the player's health and mana onto labels and fill sprites every frame, and sells mana
 * refills for hard currency. Start draws the bars once straight away, then shows the refill button
 * with its cost only if the "ManaRefill" feature is unlocked. BuyMana does nothing when mana is
 * already full. Otherwise it spends the cost through UIActions, animates the top bar's hard
 * currency down, refills mana, and marks the mana tutorial and the related intervention and
 * tutorial entries as completed.
 */
using UnityEngine;

public class UIPlayerBar : MonoBehaviour 
{
	//=====================================================================================
	// Serialised Members
	//=====================================================================================
	[SerializeField]
	private UISprite 	  m_healthBarSprite 	    = null;
	[SerializeField]
	private UILabel 	  m_healthBarLabel		    = null;
	[SerializeField]
	private UISprite 	  m_manaBarSprite		    = null;
	[SerializeField]
	private UILabel		  m_manaBarLabel		    = null;
	[SerializeField]
	private UILabel 	  m_manaRefillCostLabel	    = null;
	[SerializeField]
	private GameObject 	  m_manaRefillButton	    = null;
	[SerializeField]
	private UITopBar 	  m_topBar 				    = null;
	[SerializeField]
	private BaseTutorial  m_manaTutorial			= null;
	[SerializeField]
	private Player 		  m_player 					= null; 

	//=====================================================================================
	// Methods
	//=====================================================================================
	void Start()
	{
		// Calling Update directly makes the bars correct before the first regular frame.
		Update();
		if(GameData.GetInstance().IsFeatureUnlocked("ManaRefill"))
		{
			m_manaRefillButton.SetActive(true);
			// The cost text is set only here, not refreshed in Update.
			m_manaRefillCostLabel.text = m_player.GetManaRefillCost().ToString();
		}
		else
		{
			m_manaRefillButton.SetActive(false);	
		}
	}

	void Update()
	{
		// The (int) casts drop any fractional part, so the labels show whole numbers.
		m_healthBarLabel.text 	= string.Format("{0}/{1}", (int)m_player.CurrentHealth, (int)m_player.MaxHealth);
		m_manaBarLabel.text 	= string.Format("{0}/{1}", (int)m_player.CurrentMana, (int)m_player.MaxMana);

		// A negative value skips the fill update, so the sprite keeps its previous fill amount.
		if(m_player.CurrentHealth >= 0)
		{
			m_healthBarSprite.fillAmount = m_player.CurrentHealth/m_player.MaxHealth;
		}

		if(m_player.CurrentMana >= 0)
		{
			m_manaBarSprite.fillAmount = m_player.CurrentMana/m_player.MaxMana;
		}
	}

	public void BuyMana()
	{
		if(m_player.IsMaxMana()) return;

		int cost = m_player.GetManaRefillCost();
		// SpendCurrency decides whether the purchase goes ahead; when it returns false, nothing
		// else in this method runs.
		if(UIActions.GetInstance().SpendCurrency(ECurrencyType.HardCurrency, cost))
		{
			// Passing the cost negated makes the top bar animate its hard-currency count down by
			// that amount.
			m_topBar.UpdateCurrency(ECurrencyType.HardCurrency, -m_player.GetManaRefillCost());
			m_player.RefillMana();

			m_manaTutorial.FinishTutorial();

			InterventionManager interventionManager = InterventionManager.GetInstance();

			// Each completion flag is set only if it is not already set.
			if(!interventionManager.IsInterventionCompleted("forest4_dialog1_seq"))
			{
				interventionManager.SetInterventionCompleted("forest4_dialog1_seq");
			}

			TutorialManager tutorialManager = TutorialManager.GetInstance();

			if(!tutorialManager.IsTutorialCompleted("tutorial13_forest4_refill_mana"))
			{
				tutorialManager.SetTutorialCompleted("tutorial13_forest4_refill_mana");
			}
		}
	}
}
