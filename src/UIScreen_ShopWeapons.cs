using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that implements a shop screen for weapons.
/// </summary>
public class UIScreen_ShopWeapons : UIScreen
{
	#region Fields
	
	[SerializeField]
	UILabel					m_weaponNameLabel;															/// The label above the weapon icon
	[SerializeField]
	UILabel					m_descriptionLabel;															/// The weapon description label
	[SerializeField]
	UILabel					m_currentDamageLabel;														/// The current damage label. This can also contain the damage multiplier
	[SerializeField]
	UILabel					m_nextDamageLabel;															/// The next damage label. This can also contain the next damage multiplier
	[SerializeField]
	UILabel[]				m_effectNameLabel;															/// The current weapon effects names. This can contain elemental damage, attribute improving etc.
	[SerializeField]
	UILabel[]				m_effectCurrentValueLabel;													/// The current effect values
	[SerializeField]
	UILabel[]				m_effectNextValueLabel;														/// The next effect values after a potential upgrade
	[SerializeField]
	UILabel					m_levelRequirementLabel;													/// If locked, the level required label
	[SerializeField]
	UILabel					m_upgradeCostLabel;															/// The upgrade cost label. This is based on the next upgrade cost
	[SerializeField]
	GameObject				m_upgradeIconGold;															/// The upgrade icon when the cost is paid by gold
	[SerializeField]
	GameObject				m_upgradeIconCrystals;														/// The upgrade icon when the cost is paid by crystals
	[SerializeField]
	UIGrid					m_buttonsGrid;																/// The buttons grid. For reposition
	[SerializeField]
	SGUIButton				m_buyButton;																/// The buy button
	[SerializeField]
	GameObject				m_equipButton;																/// The equip button
	[SerializeField]
	SGUIButton				m_upgradeButton;															/// The upgrade button
	[SerializeField]
	UIShopWeapon[]			m_weapons;																	/// All the weapons available for purchase
	[SerializeField]
	UICenterOnChild			m_centerOnChild;															/// Center camera on child component
	[SerializeField]
	UIScrollView			m_scrollView;																/// The scroll view: drag panel on weapon panel

	UIShopWeapon			m_weapon;																	/// The selected weapon
	UIShopWeapon			m_previousEquippedWeapon;													/// The previously equipped weapon
	GameDataPlayer			m_playerData;																/// The player data
	Inventory				m_playerInventory;															/// The player inventory
	SGAchievementsManager	m_achievementManager;														/// The achivements manager
	#endregion

	#region Methods

	/// <summary>
	/// MonoBehaviour method implementation
	/// </summary>
	public override void OnEnable()
	{		
		// Nothing is set up until a save is loaded, and base.OnEnable is skipped too; SelectWeapon
		// refetches the inventory and player data itself for this case.
		GameData userData = GameData.GetInstance();
		if(userData == null || userData.IsGameSaveLoaded() == false)
			return;
		
		base.OnEnable();

		m_playerData = userData.GetPlayerData();

		m_playerInventory = userData.GetInventory();

		m_achievementManager = SGAchievementsManager.Instance;
		
		// Label appearance logic
		List<UIShopWeapon> newWeapons = new List<UIShopWeapon>();							/// The new weapons list. Stores new weapons

		// Tracks the highest level requirement seen among unowned, reachable weapons, so the 'NEW'
		// tag stays on only the newest unlock tier.
		int maxAvailableLevel = 0;															/// The max available level. Needed for 'NEW' label logic
		// Level requirement of the last owned weapon; an unowned weapon at that same tier is not
		// flagged new.
		int previousLevel = 0;																/// The previous weapon level

		// Cycle all weapons
		for(int i=0; i<m_weapons.Length; i++)
		{
			// NRE check
			if(m_weapons[i] == null)
				continue;

			WeaponDef weaponDef = m_weapons[i].GetWeaponDefinition();					/// Get the weapon definition and store it in a local variable
			bool showCost = true;														/// Show the cost by default. Hidden for unavailable or owned weapons

			// Initialise must run before ShowCost and SetEquipped below, since it builds the model
			// they change.
			m_weapons[i].Initialise();													/// Initialize the weapon. It populates the model

			// Player level is lower than new weapon level so it is unavailable
			if(weaponDef.LevelRequired > m_playerData.GetLevel())
				showCost = false;

			// Player has the weapon so it is unlocked
			else if(m_playerInventory.HasWeapon(weaponDef.ID))
			{
				showCost = false;

				// The loop relies on m_weapons being ordered by rising LevelRequired, so an owned
				// weapon marks the tier the player has already reached.
				previousLevel = weaponDef.LevelRequired;

				// Owning a weapon from the newest tier clears the 'NEW' list, so a tier loses the
				// tag as soon as any weapon in it is bought.
				if(weaponDef.LevelRequired == maxAvailableLevel)
				{
					newWeapons.Clear();
				}
			}
			else
			{
				// If the weapon has a level requirement that is higher than the highest available level
				// clear any new weapons label
				if(weaponDef.LevelRequired > maxAvailableLevel)
				{
					// A higher tier replaces any tags from a lower one. Example: unowned weapons
					// at levels 5 and 10 leave only the level 10 weapon tagged.
					newWeapons.Clear();
				}

				// A second unowned weapon at the same requirement as the last owned one is not
				// added.
				if(previousLevel != weaponDef.LevelRequired)
				{
					// It's a new weapon, store it in the array and display it as such
					newWeapons.Add(m_weapons[i]);

					// Set the new available level
					maxAvailableLevel = weaponDef.LevelRequired;
				}
			}

			m_weapons[i].ShowCost(showCost);

			// GetEquippedWeapon is compared by reference with the definition held by the shop
			// weapon.
			if(m_playerInventory.GetEquippedWeapon() == weaponDef)
			{
				m_previousEquippedWeapon = m_weapons[i];
				m_weapons[i].SetEquipped(true);
				// Centres the scroll view on the equipped bow on open; if no bow matches,
				// m_previousEquippedWeapon stays null and EquipWeapon has none to clear.
				FocusOnWeapon(m_weapons[i].gameObject);
			}
		}

		// Tags are applied only after the loop, because later tiers may still clear the list.
		for(int i=0; i<newWeapons.Count; i++)
		{
			newWeapons[i].SetIsNew(true);
		}
		
		// For tutorial
		InterventionManager interventionManager = InterventionManager.GetInstance();
		TutorialManager		tutorialManager		= TutorialManager.GetInstance();

		// Without the first bow, the forest dialog sequence is reset so it can play again; once
		// owned, the buy-first-bow tutorial is marked done.
		if(m_playerInventory.HasWeapon("bow_simple") == false)
		{
			InterventionSequence bowDialog = interventionManager.GetInterventionSequence("forest2_dialog3_seq");
			if(bowDialog != null)
				bowDialog.Reset();
		}
		else
		{
			if(tutorialManager != null && tutorialManager.IsTutorialCompleted("tutorial12_forest3_buy_first_bow") == false)
			{
				tutorialManager.SetTutorialCompleted("tutorial12_forest3_buy_first_bow");
			}
		}
	}

	/// <summary>
	/// Saves every time the screen is disabled, which keeps purchases and upgrades made here.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable ();

		GameData.GetInstance().SaveGame();
	}

	public override void OnHide()
	{
		base.OnHide ();

		UpdateAchievements();
	}

	public override void OnKeyBack ()
	{
		// Back is ignored until the first bow tutorial is done, so the player cannot leave before
		// buying it.
		if(TutorialManager.GetInstance().IsTutorialCompleted("tutorial12_forest3_buy_first_bow") == false)
		{
			return;
		}

		GoBackToWorldScreen();
	}

	/// <summary>
	/// Closes the screen.
	/// </summary>
	public void GoBackToWorldScreen()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}
	
	/// <summary>
	/// Updates the screen for a selected weapon.
	/// </summary>
	/// <param name="weapon">The shop weapon.</param>
	public void SelectWeapon(UIShopWeapon weapon)
	{
		// A null selection only clears the name label; buttons and other labels keep what the last
		// weapon set.
		if(weapon == null)
		{
			m_weaponNameLabel.text = string.Empty;
			return;
		}

		// OnEnable may have returned early before the save loaded, leaving these null.
		if(m_playerInventory == null)
		{
			m_playerInventory = GameData.GetInstance().GetInventory();
		}

		if(m_playerData == null)
		{
			m_playerData = GameData.GetInstance().GetPlayerData();
		}

		if(m_playerInventory == null || m_playerData == null)
		{
			return;
		}

		m_weapon = weapon;													/// Store the UIShopWeapon
		
		WeaponDef weaponDef = m_weapon.GetWeaponDefinition();				/// Store the WeaponDefinition
		m_weaponNameLabel.text = SGLocalisation.GetLocalisedString(weaponDef.WeaponName);  /// Display the weapon localised name
		
		// If player doesn't have this weapon then display required weapon info
		// Else display upgrade logic
		if(m_playerInventory.HasWeapon(weaponDef.ID) == false)
		{
			m_upgradeButton.gameObject.SetActive(false);
			m_buyButton.gameObject.SetActive(true);
			
			m_nextDamageLabel.gameObject.SetActive(false);

			m_equipButton.SetActive(false);
			
			// The loop is bounded by the label array length, so m_effectNextValueLabel and
			// m_effectCurrentValueLabel must be at least as long as m_effectNameLabel.
			for(int i=0; i<m_effectNameLabel.Length; i++)
			{
				m_effectNextValueLabel[i].gameObject.SetActive(false);
			}

			// Show the weapon info if the level is lower or equal than the player's level
			if(weaponDef.LevelRequired <= m_playerData.GetLevel())
			{
				m_levelRequirementLabel.text = string.Empty;
				m_descriptionLabel.text = SGLocalisation.GetLocalisedString(weaponDef.Description);
				m_descriptionLabel.gameObject.SetActive(true);
				
				// A fixed-damage weapon shows one number, otherwise a range such as "10 - 15".
				if(weaponDef.MinimumDamage != weaponDef.MaximumDamage)
				{
					m_currentDamageLabel.text = string.Empty + weaponDef.MinimumDamage + " - " + weaponDef.MaximumDamage;
				}
				else
				{
					m_currentDamageLabel.text = string.Empty + weaponDef.MinimumDamage;
				}
				
				m_currentDamageLabel.gameObject.SetActive(true);
				
				for(int i=0; i<m_effectNameLabel.Length; i++)
				{
					EffectBaseDef effectDef = weaponDef.GetEffect(i);
					if(effectDef != null)
					{
						m_effectNameLabel[i].text = GetWeaponEffectString(effectDef.EffectType);
						// An unowned weapon shows level 1 effect values.
						m_effectCurrentValueLabel[i].text = GetWeaponEffectValueString(effectDef, 1);
					}
					else
					{
						m_effectNameLabel[i].text = string.Empty;
						m_effectCurrentValueLabel[i].text = string.Empty;
					}
				}
				
				// Set the button interactivity based on what currency the player has
				int cost = GetWeaponCost(weaponDef);

				if(m_playerData.GetCurrency(weaponDef.CurrencyType) >= cost)
				{
					m_buyButton.SetEnabled(true);
				}
				else
				{
					m_buyButton.SetEnabled(false);
				}
			}
			else	// Else the level is higher than the player level
			{
				m_descriptionLabel.gameObject.SetActive(false);
				m_currentDamageLabel.gameObject.SetActive(false);

				m_buyButton.gameObject.SetActive(false);
				
				for(int i=0; i<m_effectNameLabel.Length; i++)
				{
					m_effectCurrentValueLabel[i].text = string.Empty;
					m_effectNameLabel[i].text = string.Empty;
				}
				
				// A locked weapon hides its name and shows only the level it needs.
				m_weaponNameLabel.text = "???";

				m_levelRequirementLabel.text = string.Format(SGLocalisation.GetLocalisedString("SHOP_WEAPONS_REQUIRED_LEVEL"), weaponDef.LevelRequired);
			}
		}
		else
		{
			m_levelRequirementLabel.text = string.Empty;
			
			m_descriptionLabel.text = SGLocalisation.GetLocalisedString(weaponDef.Description);
			
			if(m_playerInventory.GetWeaponMinDamage(weaponDef) != m_playerInventory.GetWeaponMaxDamage(weaponDef))
			{
				m_currentDamageLabel.text = string.Empty + m_playerInventory.GetWeaponMinDamage(weaponDef) + " - " + m_playerInventory.GetWeaponMaxDamage(weaponDef);
			}
			else
			{
				m_currentDamageLabel.text = string.Empty + m_playerInventory.GetWeaponMinDamage(weaponDef);
			}
			
			m_buyButton.gameObject.SetActive(false);
			m_descriptionLabel.gameObject.SetActive(true);
			m_currentDamageLabel.gameObject.SetActive(true);
			
			int currentLevel = m_playerInventory.GetWeaponLevel(weaponDef.ID);
			
			// If we have a next upgrade (level not max) show the next upgrade information
			if(m_playerInventory.IsMaxLevel(weaponDef) == false)
			{
				// Upgrade defs are indexed from zero for level 2, so the next level after
				// currentLevel is at index currentLevel - 1. Example: a level 1 weapon shows index
				// 0.
				WeaponDef.UpgradeDef weaponUpgrade = weaponDef.GetUpgradeDef(currentLevel - 1);
				if(weaponUpgrade.MinimumDamage != weaponUpgrade.MaximumDamage)
				{
					m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage + " - " + weaponUpgrade.MaximumDamage;
				}
				else
				{
					m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage;
				}
				
				int upgradeCost = GetWeaponCost(weaponUpgrade);
				// The icon follows the weapon's own currency; both buy and upgrade are paid in it.
				m_upgradeCostLabel.text = upgradeCost.ToString();
				if(weaponDef.CurrencyType == ECurrencyType.SoftCurrency)
				{
					m_upgradeIconGold.SetActive(true);
					m_upgradeIconCrystals.SetActive(false);
				}
				else
				{
					m_upgradeIconGold.SetActive(false);
					m_upgradeIconCrystals.SetActive(true);
				}
				
				m_nextDamageLabel.gameObject.SetActive(true);
				
				m_upgradeButton.gameObject.SetActive(true);
				
				// Set the button interactivity based on what currency the player has
				if(m_playerData.GetCurrency(weaponDef.CurrencyType) >= upgradeCost)
				{
					m_upgradeButton.SetEnabled(true);
				}
				else
				{
					m_upgradeButton.SetEnabled(false);
				}
			}
			else
			{
				m_upgradeButton.gameObject.SetActive(false);
				m_nextDamageLabel.gameObject.SetActive(false);
				m_upgradeIconGold.SetActive(false);
				m_upgradeIconCrystals.SetActive(false);
			}
			
			for(int i=0; i<m_effectNameLabel.Length; i++)
			{
				EffectBaseDef effectDef = weaponDef.GetEffect(i);
				
				// Level 1 uses the base weapon effects, and level n uses upgrade index n - 2, one
				// behind the next-upgrade index.
				if(currentLevel > 1) // There are previous upgrades
				{
					WeaponDef.UpgradeDef levelUpgradeDef = weaponDef.GetUpgradeDef(currentLevel-2);
					// If that upgrade def is null, effectDef keeps the base effect read above.
					if(levelUpgradeDef != null)
						effectDef = levelUpgradeDef.GetEffect(i);
				}
				// The weapon has no upgrades so it is the starting point of the weapon
				else
				{
					effectDef = weaponDef.GetEffect(i);
				}

				if(effectDef != null)
				{
					m_effectNameLabel[i].text = GetWeaponEffectString(effectDef.EffectType);
					m_effectCurrentValueLabel[i].text = GetWeaponEffectValueString(effectDef, currentLevel);
					
					if(m_playerInventory.IsMaxLevel(weaponDef) == false)
					{
						WeaponDef.UpgradeDef nextUpgradeDef = weaponDef.GetUpgradeDef(currentLevel-1);
						
						// Assumes the next upgrade def has an effect in the same slot as the
						// current one.
						m_effectNextValueLabel[i].text = GetWeaponEffectValueString(nextUpgradeDef.GetEffect(i), currentLevel+1);
						
						m_effectNextValueLabel[i].gameObject.SetActive(true);
					}
					else
					{
						m_effectNextValueLabel[i].gameObject.SetActive(false);
					}
				}
				else
				{
					m_effectNameLabel[i].text = string.Empty;
					m_effectCurrentValueLabel[i].text = string.Empty;
					m_effectNextValueLabel[i].gameObject.SetActive(false);
				}
			}
			
			// Set the equip button
			if(m_playerInventory.GetEquippedWeapon() != weaponDef)
			{
				m_equipButton.SetActive(true);
			}
			else
			{
				m_equipButton.SetActive(false);
			}
		}
		
		// The grid has to be repositioned after buttons are shown or hidden, or the visible
		// buttons keep gaps.
		m_buttonsGrid.Reposition();
	}
	
	/// <summary>
	/// Buys the weapon triggered by OnClick
	/// </summary>
	public void BuyWeapon()
	{
		WeaponDef weaponDef = m_weapon.GetWeaponDefinition();
		
		// Spend the currency and if the expenditure was successful proceed to unlock the weapoin
		int weaponCost = GetWeaponCost(weaponDef);
		// SpendCurrency must succeed before anything is granted; if it fails, nothing changes.
		if(UIActions.GetInstance().SpendCurrency(weaponDef.CurrencyType, weaponCost))
		{
			// Add the weapon to the internal data
			m_playerInventory.AddWeapon(weaponDef.ID, 1);
			
			m_weapon.SetIsNew(false);
			
			m_buyButton.gameObject.SetActive(false);
			
			m_weapon.ShowCost(false);

			m_equipButton.SetActive(true);

			if(m_playerInventory.IsMaxLevel(weaponDef) == false)
			{
				// A new purchase is at level 1, so its next upgrade is at index 0.
				WeaponDef.UpgradeDef weaponUpgrade = weaponDef.GetUpgradeDef(0);
				if(weaponUpgrade.MinimumDamage != weaponUpgrade.MaximumDamage)
				{
					m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage + " - " + weaponUpgrade.MaximumDamage;	
				}
				else
				{
					m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage;
				}
				
				int upgradeCost = GetWeaponCost(weaponUpgrade);
				m_upgradeCostLabel.text = upgradeCost.ToString();
				
				m_nextDamageLabel.gameObject.SetActive(true);
				
				m_upgradeButton.gameObject.SetActive(true);
				
				if(weaponDef.CurrencyType == ECurrencyType.SoftCurrency)
				{
					m_upgradeIconGold.SetActive(true);
					m_upgradeIconCrystals.SetActive(false);
				}
				else
				{
					m_upgradeIconGold.SetActive(false);
					m_upgradeIconCrystals.SetActive(true);
				}
				
				// Set the button interactivity based on what currency the player has
				if(m_playerData.GetCurrency(weaponDef.CurrencyType) < upgradeCost)
				{
					m_upgradeButton.SetEnabled(false);
				}
				else
				{
					m_upgradeButton.SetEnabled(true);
				}
			}
			
			// This loop runs over the definition's EffectsCount, not the label array, so a weapon
			// with more effects than labels would go out of range.
			for(int i=0; i<weaponDef.EffectsCount; i++)
			{
				EffectBaseDef effectDef = weaponDef.GetEffect(i);
				m_effectNameLabel[i].text = GetWeaponEffectString(effectDef.EffectType);
				m_effectCurrentValueLabel[i].text = GetWeaponEffectValueString(effectDef, 1);
				if(m_playerInventory.IsMaxLevel(weaponDef) == false)
				{
					WeaponDef.UpgradeDef nextUpgradeDef = weaponDef.GetUpgradeDef(0);
					
					// Level 2 is the level reached by the upgrade at index 0.
					m_effectNextValueLabel[i].text = GetWeaponEffectValueString(nextUpgradeDef.GetEffect(i), 2); 
					m_effectNextValueLabel[i].gameObject.SetActive(true);
				}
			}
			
			m_buttonsGrid.Reposition();

			if(weaponDef.ID == "bow_simple")
			{
				m_achievementManager.IncrementProgress("buy_first_bow", 1);
			}

			// Achievement thresholds are by level requirement: buy at 25 or more, upgrade at 13 or
			// more, equip at 45 or more.
			if(weaponDef.LevelRequired >= 25)
			{
				m_achievementManager.IncrementProgress("buy_bow1", 1);
			}

			// Fires when the owned weapon count reaches the number of weapon assets; it can fire
			// again on later purchases.
			if(m_playerInventory.GetWeaponsCount() >= GameData.GetInstance().GetAssetsData().GetWeaponsCount())
			{
				m_achievementManager.IncrementProgress("buy_all_bows", 1);
			}
		}
	}
	
	/// <summary>
	/// Upgrades the weapon. Triggered by OnClick.
	/// </summary>
	public void UpgradeWeapon()
	{
		WeaponDef weaponDef = m_weapon.GetWeaponDefinition();
		
		// If the current weapon is not at max level
		if(m_playerInventory.IsMaxLevel(weaponDef) == false)
		{
			int currentLevel = m_playerInventory.GetWeaponLevel(weaponDef.ID);
			// Asks for currentLevel + 1, which GetWeaponCost turns into upgrade index currentLevel
			// - 1, the same def the labels show.
			int upgradeCost = GetWeaponCost(weaponDef, currentLevel+1);

			// Spend the currency and if the expenditure was successful proceed to unlock the weapoin
			if(UIActions.GetInstance().SpendCurrency(weaponDef.CurrencyType, upgradeCost))
			{
				// Upgrade the weapon in the internal data
				m_playerInventory.UpgradeWeapon(weaponDef.ID);
				
				// currentLevel is kept in step by hand after UpgradeWeapon instead of being read
				// again from the inventory.
				currentLevel++;
				
				// If the weapon is at max level hide the upgrade logic buttons
				if(m_playerInventory.IsMaxLevel(weaponDef))
				{
					m_upgradeButton.gameObject.SetActive(false);

					m_weapon.ShowCost(false);

					m_nextDamageLabel.gameObject.SetActive(false);
					m_upgradeIconGold.SetActive(false);
					m_upgradeIconCrystals.SetActive(false);

					m_buttonsGrid.Reposition();
				}
				else	// Display the next upgrade info
				{
					WeaponDef.UpgradeDef weaponUpgrade = weaponDef.GetUpgradeDef(currentLevel-1);
					
					if(weaponUpgrade.MinimumDamage != weaponUpgrade.MaximumDamage)
					{
						m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage + " - " + weaponUpgrade.MaximumDamage;
					}
					else
					{
						m_nextDamageLabel.text = string.Empty + weaponUpgrade.MinimumDamage;
					}
					
					int nextUpgradeCost = GetWeaponCost(weaponUpgrade);
					m_upgradeCostLabel.text = nextUpgradeCost.ToString();

					// The button is only disabled here, never enabled, because it was affordable a
					// moment ago and spending only lowers the balance.
					if(m_playerData.GetCurrency(weaponDef.CurrencyType) < nextUpgradeCost)
					{
						m_upgradeButton.SetEnabled(false);
					}
				}
				
				// Update the actual damage values
				if(m_playerInventory.GetWeaponMinDamage(weaponDef) != m_playerInventory.GetWeaponMaxDamage(weaponDef))
				{
					m_currentDamageLabel.text = string.Empty + m_playerInventory.GetWeaponMinDamage(weaponDef) + " - " + m_playerInventory.GetWeaponMaxDamage(weaponDef);
				}
				else
				{
					m_currentDamageLabel.text = string.Empty + m_playerInventory.GetWeaponMinDamage(weaponDef);
				}
				
				// Display following upgrade effects
				for(int i=0; i<m_effectNameLabel.Length; i++)
				{
					EffectBaseDef effectDef = null;

					// After an upgrade currentLevel is at least 2, so index currentLevel - 2 is
					// never negative.
					WeaponDef.UpgradeDef levelUpgradeDef = weaponDef.GetUpgradeDef(currentLevel-2);

					if(levelUpgradeDef != null)
						effectDef = levelUpgradeDef.GetEffect(i);

					// If the def does not have an effect in this slot, skip
					if(effectDef == null) continue;
				
					// Display the current level effect
					m_effectCurrentValueLabel[i].text = GetWeaponEffectValueString(effectDef, currentLevel);
					
					// If the weapon is not at max level then we have a following upgrade
					// so display it in the interface
					if(m_playerInventory.IsMaxLevel(weaponDef) == false)
					{
						WeaponDef.UpgradeDef nextUpgradeDef = weaponDef.GetUpgradeDef(currentLevel-1);
						
						m_effectNextValueLabel[i].text = GetWeaponEffectValueString(nextUpgradeDef.GetEffect(i), currentLevel+1);
						m_effectNextValueLabel[i].gameObject.SetActive(true);
					}
					else	// If the weapon is at max level, hide the following upgrade values
					{
						m_effectNextValueLabel[i].gameObject.SetActive(false);
					}
				}

				if(weaponDef.LevelRequired >= 13)
				{
					m_achievementManager.IncrementProgress("upgrade_bow1", 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Equips the weapon. Triggered by OnClick.
	/// </summary>
	public void EquipWeapon()
	{
		WeaponDef weaponDef = m_weapon.GetWeaponDefinition();
		m_playerInventory.EquipWeapon(weaponDef);
		
		m_equipButton.SetActive(false);
		
		// Null when OnEnable found no equipped weapon.
		if(m_previousEquippedWeapon != null)
			m_previousEquippedWeapon.SetEquipped(false);
		
		m_weapon.SetEquipped(true);
		
		m_previousEquippedWeapon = m_weapon;

		if(weaponDef.LevelRequired >= 45)
		{
			m_achievementManager.IncrementProgress("equip_bow1", 1);
		}

		m_buttonsGrid.Reposition();
	}
	
	
	/// <summary>
	/// Gets the weapon cost.
	/// </summary>
	/// <returns>The weapon cost.</returns>
	/// <param name="weaponDef">Weapon def.</param>
	/// <param name="upgradeLevel">Upgrade level. Id == 0 then return buy value</param>
	public static int GetWeaponCost(WeaponDef weaponDef, int upgradeLevel = 0)
	{
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();

		int cost = 0;
		
		// 0 means the buy price. An upgrade level n reads index n - 2, so level 1 finds no
		// upgrade, n - 2 is -1, and cost stays 0 unless the def lookup returns something. Negative
		// levels also cost 0.
		if(upgradeLevel == 0)	// Buy cost
		{
			cost = weaponDef.Cost;
		}
		else if(upgradeLevel > 0)	// Upgrade cost
		{
			// Get the needed upgrade
			WeaponDef.UpgradeDef levelUpgrade = weaponDef.GetUpgradeDef(upgradeLevel-2);
			if(levelUpgrade != null)
				cost = levelUpgrade.Cost;
		}
		
		if(playerData.HasSkill("skill_bargain"))
		{
			float skillValue = SkillSystem.GetSkillValue("skill_bargain");
			// The bargain skill value is a percent taken off and truncated. Example: 15% off 250
			// gives 250 - (int)37.5 = 213.
			cost -= (int)(skillValue * cost / 100.0f);
		}

		return cost;
	}

	public static int GetWeaponCost(WeaponDef.UpgradeDef upgradeDef)
	{
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		
		int cost = upgradeDef.Cost;

		if(playerData.HasSkill("skill_bargain"))
		{
			float skillValue = SkillSystem.GetSkillValue("skill_bargain");
			cost -= (int)(skillValue * cost / 100.0f);
		}

		return cost;
	}

	/// <summary>
	/// Gets the weapon effect string.
	/// </summary>
	/// <returns>The weapon effect string.</returns>
	/// <param name="effectType">Effect type.</param>
	public string GetWeaponEffectString(EffectBaseDef.EType effectType)
	{
		switch(effectType)
		{
		// Every label has a "+ " prefix and ":" suffix; effect types not listed here return an
		// empty name.
		case EffectBaseDef.EType.CriticalChance:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_CRITICAL_CHANCE") + ":";
			
		case EffectBaseDef.EType.CriticalDamage:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_CRITICAL_DAMAGE") + ":";
			
		case EffectBaseDef.EType.DamageDeflection:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_DAMAGE_DEFLECTION") + ":";
			
		case EffectBaseDef.EType.DamageReduction:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_DAMAGE_REDUCTION") + ":";
			
		case EffectBaseDef.EType.Freeze:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_FREEZE") + ":";
			
		case EffectBaseDef.EType.Health:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_HEALTH") + ":";
			
		case EffectBaseDef.EType.Mana:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_MANA") + ":";
			
		case EffectBaseDef.EType.Poison:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_POISON") + ":";
			
		case EffectBaseDef.EType.SpellDamage:
			return "+ " + SGLocalisation.GetLocalisedString("WEAPON_EFFECT_SPELL_DAMAGE") + ":";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Gets the weapon effect value string.
	/// </summary>
	/// <returns>The weapon effect value string.</returns>
	/// <param name="effectDef">Effect def.</param>
	/// <param name="weaponLevel">Weapon level. Used to display the multiplier of an elemental effect</param>
	public string GetWeaponEffectValueString(EffectBaseDef effectDef, int weaponLevel)
	{
		// Attribute effects show their raw value, with "%" added for percentage ones.
		if(effectDef.IsAttributeEffect)
		{
			EffectAttributeDef attributeEffectDef = effectDef as EffectAttributeDef;
			
			if(attributeEffectDef.IsPercentage)
			{
				float increasedValue = attributeEffectDef.Value;
				return (increasedValue.ToString() + "%");
			}
			else
			{
				return attributeEffectDef.Value.ToString();
			}
		}
		// Display the multiplier for an elemental effect
		else if(effectDef.EffectType == EffectBaseDef.EType.Poison ||
		        effectDef.EffectType == EffectBaseDef.EType.Freeze)
		{
			// Poison and Freeze show the weapon level as a Roman numeral; levels outside 1 to 20
			// show an empty string.
			switch(weaponLevel)
			{
			case 1:
				return "I";
				
			case 2:
				return "II";
				
			case 3:
				return "III";
				
			case 4:
				return "IV";
				
			case 5:
				return "V";
				
			case 6:
				return "VI";
				
			case 7:
				return "VII";
				
			case 8:
				return "VIII";
				
			case 9:
				return "IX";
				
			case 10:
				return "X";
				
			case 11:
				return "XI";
				
			case 12:
				return "XII";
				
			case 13:
				return "XIII";
				
			case 14:
				return "XIV";
				
			case 15:
				return "XV";
				
			case 16:
				return "XVI";
				
			case 17:
				return "XVII";
				
			case 18:
				return "XVIII";
				
			case 19:
				return "XIX";
				
			case 20:
				return "XX";
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Gets the new weapons count.
	/// </summary>
	/// <returns>The new weapons count.</returns>
	public static int GetNewWeaponsCount()
	{
		int weaponsCount = 0;

		return weaponsCount;
	}

	/// <summary>
	/// Centers the scrollView on a gameobject. Used to show the weapon on first open.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	private void FocusOnWeapon(GameObject weapon)
	{
		// If the panel is not ready yet, focusing is skipped and the view stays at its current
		// scroll.
		if (m_scrollView.panel == null)
		{
			return;
		}

		// UICenterOnChild is turned off during the manual move so it doesn't recentre on a
		// different child, and is turned back on afterwards.
		m_centerOnChild.enabled = false;
		
		Vector3[] corners = m_scrollView.panel.worldCorners;
		
		// Corners 0 and 2 are opposite, so their average is the panel centre in world space.
		Vector3 pickingPos = (corners[2] + corners[0]) * 0.5f;		/// Picking position is the middle of the panel
		
		Transform panelTransform = m_scrollView.panel.cachedTransform;
		
		Vector3 colliderPos = panelTransform.InverseTransformPoint(weapon.transform.position);
		
		Vector3 localPickingPos = panelTransform.InverseTransformPoint(pickingPos);
		
		Vector3 deltaDistance = colliderPos - localPickingPos;
		
		// Only the horizontal offset is applied, so the list scrolls sideways.
		deltaDistance.z = 0f;
		deltaDistance.y = 0f;
		
		//assign the panel to the collider middle
		m_scrollView.panel.cachedGameObject.transform.localPosition = panelTransform.localPosition - deltaDistance;
		
		Vector3 panelPositionAfterChange = m_scrollView.panel.cachedGameObject.transform.localPosition;
		
		Vector3 panelTransformLocalPosition = panelTransform.localPosition - deltaDistance;
		
		Vector3 finalPanelOffset = panelTransformLocalPosition - panelPositionAfterChange;
		
		// NGUI clipping needs the clip offset moved by the same amount the panel moved, or the
		// visible area drifts.
		Vector2 clipOffsetChange = m_scrollView.panel.clipOffset;
		clipOffsetChange.x -= finalPanelOffset.x;
		clipOffsetChange.y -= finalPanelOffset.y;
		m_scrollView.panel.clipOffset = clipOffsetChange;

		m_centerOnChild.enabled = true;
	}

	/// <summary>
	/// Updates the achievements of this screen
	/// </summary>
	private void UpdateAchievements()
	{
		// Both are null when OnEnable returned before a save was loaded.
		if(m_playerInventory == null || m_achievementManager == null)
			return;

		if(m_playerInventory.HasWeapon("bow_simple"))
		{
			m_achievementManager.IncrementProgress("buy_first_bow", 1);
		}

		if(m_playerInventory.GetWeaponsCount() >= GameData.GetInstance().GetAssetsData().GetWeaponsCount())
		{
			m_achievementManager.IncrementProgress("buy_all_bows", 1);
		}
	}
	#endregion
}
