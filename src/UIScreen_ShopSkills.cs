/*
 * Runs the skill shop screen: it lists skills in tabbed sets, shows the selected skill's details,
 * buys or upgrades it, and drives a chain of forest tutorial dialogs. OnEnable resets the panel
 * and the first tab and caches player data and the achievements manager, which OnShow,
 * OnInterventionEnd and the other instance methods then rely on. OnShow starts the dialog for the
 * first starter skill not yet owned, and when that dialog ends OnInterventionEnd starts the
 * matching tutorial. Selecting a skill routes through UpdateDescription, which checks
 * requirements, sets up the buy button and fills the effect values. BuySkill spends currency,
 * grants or upgrades the skill, refreshes every entry and reports achievements; OnDisable saves
 * the game and OnHide re-reports achievements from the whole player state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScreen_ShopSkills : UIScreen
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_descLabel;

	[SerializeField]
	private UILabel m_currentDamageLabel;

	[SerializeField]
	private UILabel m_nextDamageLabel;

	/// <summary>
	/// DeselectSkill walks this array by index and uses the same index on m_effectCurrentValueLabel
	/// and m_effectNextValueLabel, so both must be at least this long. UpdateSkillEffects writes
	/// only element 0.
	/// </summary>
	[SerializeField]
	private UILabel[] m_effectNameLabel;

	[SerializeField]
	private UILabel[] m_effectCurrentValueLabel;

	[SerializeField]
	private UILabel[] m_effectNextValueLabel;

	[SerializeField]
	private UILabel m_requirementLabel;

	[SerializeField]
	private SGUIButton m_buyButton;

	/// <summary>
	/// Every entry here is refreshed after each purchase, not only the selected one.
	/// </summary>
	[SerializeField]
	private UIShopSkill[] m_UISkills;

	/// <summary>
	/// Tab contents; SelectTab hides all of them and shows one, and OnEnable opens element 0.
	/// </summary>
	[SerializeField]
	private GameObject[] m_skillSets;

	/// <summary>
	/// OnEnable switches every toggle off and then the first one on, so that it matches
	/// m_skillSets[0].
	/// </summary>
	[SerializeField]
	private UIToggle[] m_tabs;

	[SerializeField]
	private GameObject m_skillSelector;

	[SerializeField]
	private BaseTutorial m_exitTutorial;

	[SerializeField]
	private GameObject m_premiumKey;

	[SerializeField]
	private GameObject m_premiumKeyDescLabel;

	/// <summary>
	/// Set only by SelectSkill; DeselectSkill and SelectPremiumKey leave it unchanged, and BuySkill
	/// does nothing while it is null.
	/// </summary>
	private UIShopSkill m_selectedUISkill;

	/// <summary>
	/// Cached in OnEnable; if OnEnable returns early, it keeps whatever it held before.
	/// </summary>
	private GameDataPlayer m_playerData;

	private SGAchievementsManager m_achievementManager;

	public override void OnEnable()
	{
		// Nothing is set up, not even the base screen, until a save is loaded.
		GameData instance = GameData.GetInstance();
		if (instance == null || !instance.IsGameSaveLoaded())
		{
			return;
		}
		base.OnEnable();
		// The detail panel is cleared before the first tab is shown, so no stale selection is
		// visible on reopen.
		this.DeselectSkill();
		this.SelectTab(this.m_skillSets[0]);
		for (int i = 0; i < (int)this.m_tabs.Length; i++)
		{
			this.m_tabs[i].Set(false);
		}
		this.m_tabs[0].Set(true);
		this.m_playerData = instance.GetPlayerData();
		this.m_achievementManager = SGAchievementsManager.Instance;
		InterventionManager interventionManager = InterventionManager.GetInstance();
		// For each of the three starter skills not yet owned, its dialog sequence is reset so that
		// OnShow can start it again.
		if (!this.m_playerData.HasSkill("skill_criticalshot"))
		{
			InterventionSequence damageSequence = interventionManager.GetInterventionSequence("forest1_dialog5_seq");
			if (damageSequence != null)
			{
				damageSequence.Reset();
			}
		}
		if (!this.m_playerData.HasSkill("skill_wall1"))
		{
			InterventionSequence defenseSequence = interventionManager.GetInterventionSequence("forest1_dialog6_seq");
			if (defenseSequence != null)
			{
				defenseSequence.Reset();
			}
		}
		if (!this.m_playerData.HasSkill("spell_explosion1"))
		{
			InterventionSequence spellSequence = interventionManager.GetInterventionSequence("forest1_dialog7_seq");
			if (spellSequence != null)
			{
				spellSequence.Reset();
			}
		}
		if (instance.HasPremiumKey)
		{
			this.m_premiumKey.SetActive(true);
		}
		else
		{
			this.m_premiumKey.SetActive(false);
		}
		// The top bar stays locked until the first-spell tutorial is done; OnInterventionEnd
		// reapplies this lock and OnKeyBack enforces the same gate.
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (!tutorialManager.IsTutorialCompleted("tutorial8_forest1_buy_first_spell"))
		{
			this.m_topBar.SetInteractable(false);
		}
		// DeselectSkill empties this label's text, so this only makes the object visible again.
		this.m_requirementLabel.gameObject.SetActive(true);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		// Saving on every disable persists the purchases made while the screen was open.
		GameData.GetInstance().SaveGame();
	}

	public override void OnShow()
	{
		base.OnShow();
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		// Without a tutorial manager, no dialog is started.
		if (tutorialManager == null)
		{
			return;
		}
		InterventionManager interventionManager = InterventionManager.GetInstance();
		// Only the first missing skill, in the order critical shot, wall, explosion spell, gets
		// its dialog. For example, a player who owns only skill_criticalshot sees
		// forest1_dialog6_seq.
		if (!this.m_playerData.HasSkill("skill_criticalshot"))
		{
			interventionManager.StartDialog("forest1_dialog5_seq");
		}
		else if (!this.m_playerData.HasSkill("skill_wall1"))
		{
			interventionManager.StartDialog("forest1_dialog6_seq");
		}
		else if (!this.m_playerData.HasSkill("spell_explosion1"))
		{
			interventionManager.StartDialog("forest1_dialog7_seq");
		}
		// Once the spell tutorial is done, an unfinished exit tutorial is finished at once.
		if (tutorialManager.IsTutorialCompleted("tutorial8_forest1_buy_first_spell") && !tutorialManager.IsTutorialCompleted("tutorial9_forest1_exit_skills_shop"))
		{
			this.m_exitTutorial.FinishTutorial();
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		this.UpdateAchievements();
	}

	public override void OnKeyBack()
	{
		TutorialManager instance = TutorialManager.GetInstance();
		// The back key is ignored until the first-spell tutorial is completed.
		if (!instance.IsTutorialCompleted("tutorial8_forest1_buy_first_spell"))
		{
			return;
		}
		this.GoBackToWorldScreen();
	}

	protected override void OnInterventionEnd()
	{
		// Dialog ends are ignored unless this screen is the active popup.
		if (!GameSceneManager.GetInstance().IsPopUpActive("UIScreen_ShopSkills"))
		{
			return;
		}
		base.OnInterventionEnd();
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		// This uses the same missing-skill order as OnShow, so each dialog is followed by its buy
		// tutorial; once all three skills are owned, the exit tutorial starts if it is unfinished.
		if (!this.m_playerData.HasSkill("skill_criticalshot"))
		{
			tutorialManager.StartTutorial("tutorial6_forest1_buy_first_damage_skill");
		}
		else if (!this.m_playerData.HasSkill("skill_wall1"))
		{
			tutorialManager.StartTutorial("tutorial7_forest1_buy_first_defensive_skill");
		}
		else if (!this.m_playerData.HasSkill("spell_explosion1"))
		{
			tutorialManager.StartTutorial("tutorial8_forest1_buy_first_spell");
		}
		else if (!tutorialManager.IsTutorialCompleted("tutorial9_forest1_exit_skills_shop"))
		{
			tutorialManager.StartTutorial("tutorial9_forest1_exit_skills_shop");
		}
		if (!tutorialManager.IsTutorialCompleted("tutorial8_forest1_buy_first_spell"))
		{
			this.m_topBar.SetInteractable(false);
		}
	}

	/// <summary>
	/// Starts the next dialog in the chain, beginning from the wall skill. When all skills up to
	/// the spell are owned, it plays forest1_dialog8_seq once, until that intervention is
	/// completed.
	/// </summary>
	public void CheckForTutorial()
	{
		InterventionManager interventionManager = InterventionManager.GetInstance();
		if (!this.m_playerData.HasSkill("skill_wall1"))
		{
			interventionManager.StartDialog("forest1_dialog6_seq");
		}
		else if (!this.m_playerData.HasSkill("spell_explosion1"))
		{
			interventionManager.StartDialog("forest1_dialog7_seq");
		}
		else if (!interventionManager.IsInterventionCompleted("forest1_dialog8_seq"))
		{
			interventionManager.StartDialog("forest1_dialog8_seq");
		}
	}

	public void GoBackToWorldScreen()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}

	public void BuySkill()
	{
		if (this.m_selectedUISkill == null)
		{
			return;
		}
		SkillDef skillDef = this.m_selectedUISkill.SkillDef;
		int skillCost = SkillSystem.GetSkillCost(skillDef);
		// Because of short-circuit evaluation, currency is spent only after the requirements pass.
		// If SpendCurrency returns false, nothing is granted.
		if (!UIScreen_ShopSkills.CheckBuyRequirements(skillDef) || !UIActions.GetInstance().SpendCurrency(skillDef.CurrencyType, skillCost))
		{
			return;
		}
		// A first purchase grants level 1 and counts as a buy achievement; later purchases raise
		// the level and may count toward an upgrade achievement.
		if (!this.m_playerData.HasSkill(skillDef.ID))
		{
			this.m_playerData.GiveSkill(skillDef.ID, 1);
			this.UpdateBuyAchievements(skillDef);
		}
		else
		{
			this.m_playerData.UpgradeSkill(skillDef.ID);
			this.UpdateUpgradeAchievements(skillDef);
		}
		this.m_selectedUISkill.UpdateSkill();
		// All entries are refreshed, not only the selected one.
		for (int i = 0; i < (int)this.m_UISkills.Length; i++)
		{
			this.m_UISkills[i].UpdateSkill();
		}
		this.UpdateDescription(skillDef);
	}

	public void SelectSkill(UIShopSkill shopSkill)
	{
		// Clearing the panel first hides the widgets of the previous selection before this skill's
		// widgets are shown.
		this.DeselectSkill();
		this.m_selectedUISkill = shopSkill;
		SkillDef skillDef = shopSkill.SkillDef;
		this.m_titleLabel.gameObject.SetActive(true);
		this.m_descLabel.gameObject.SetActive(true);
		this.m_titleLabel.text = SGLocalisation.GetLocalisedString(skillDef.SkillName);
		this.m_descLabel.text = SGLocalisation.GetLocalisedString(skillDef.Description);
		this.m_skillSelector.SetActive(true);
		this.m_skillSelector.transform.position = shopSkill.GetSelectorPosition();
		this.UpdateDescription(skillDef);
	}

	/// <summary>
	/// Hides the whole detail panel and the selector. The selected skill reference is kept.
	/// </summary>
	public void DeselectSkill()
	{
		this.m_titleLabel.gameObject.SetActive(false);
		this.m_descLabel.gameObject.SetActive(false);
		this.m_currentDamageLabel.gameObject.SetActive(false);
		this.m_nextDamageLabel.gameObject.SetActive(false);
		for (int i = 0; i < (int)this.m_effectNameLabel.Length; i++)
		{
			this.m_effectNameLabel[i].text = string.Empty;
			this.m_effectCurrentValueLabel[i].text = string.Empty;
			this.m_effectNextValueLabel[i].gameObject.SetActive(false);
		}
		this.m_requirementLabel.text = string.Empty;
		this.m_buyButton.gameObject.SetActive(false);
		this.m_skillSelector.SetActive(false);
		this.m_premiumKeyDescLabel.SetActive(false);
	}

	/// <summary>
	/// The premium key shows only a title and its own description, with no buy button or effect
	/// values.
	/// </summary>
	public void SelectPremiumKey(UIShopSkill shopSkill)
	{
		this.DeselectSkill();
		this.m_titleLabel.gameObject.SetActive(true);
		this.m_premiumKeyDescLabel.SetActive(true);
		this.m_titleLabel.text = SGLocalisation.GetLocalisedString("PREMIUM_KEY");
		this.m_skillSelector.SetActive(true);
		this.m_skillSelector.transform.position = shopSkill.GetSelectorPosition();
	}

	public void SelectTab(GameObject tab)
	{
		for (int i = 0; i < (int)this.m_skillSets.Length; i++)
		{
			this.m_skillSets[i].SetActive(false);
		}
		tab.SetActive(true);
	}

	/// <summary>
	/// Checks, in order, that the skill is not already at its maximum level, the player's level,
	/// that currency covers the cost, and then the prerequisite skills. It is static and reads
	/// player data from GameData directly, so it needs no cached state.
	/// </summary>
	public static bool CheckBuyRequirements(SkillDef skillDef)
	{
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		// An unowned skill skips the maximum-level test even if its definition would report level
		// 0 as maximum.
		if (playerData.HasSkill(skillDef.ID) && skillDef.IsMaxValue(playerData.GetSkillLevel(skillDef.ID)))
		{
			return false;
		}
		if (playerData.GetLevel() < skillDef.LevelRequired)
		{
			return false;
		}
		if (playerData.GetCurrency(skillDef.CurrencyType) < SkillSystem.GetSkillCost(skillDef))
		{
			return false;
		}
		return UIScreen_ShopSkills.HasRequiredSkills(skillDef);
	}

	public static bool HasRequiredSkills(SkillDef skillDef)
	{
		// A null list means there are no prerequisites. Otherwise every entry must pass, and the
		// loop stops at the first failure.
		List<SkillDef.SkillRequired> requiredSkills = skillDef.GetRequiredSkills();
		if (requiredSkills == null)
		{
			return true;
		}
		for (int i = 0; i < requiredSkills.Count; i++)
		{
			if (!UIScreen_ShopSkills.HasRequiredSkill(requiredSkills[i]))
			{
				return false;
			}
		}
		return true;
	}

	public static bool HasRequiredSkill(SkillDef.SkillRequired requiredSkill)
	{
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		// The skill must be owned at or above the required level. For example, a requirement of
		// level 2 fails while the skill is owned at level 1.
		if (!playerData.HasSkill(requiredSkill.ID) || playerData.GetSkillLevel(requiredSkill.ID) < requiredSkill.Level)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// For an owned skill that is not at its maximum, the button reads UPGRADE and requirementsMet
	/// stays true, because owned skills skip the requirement checks. For an unowned skill, the
	/// label starts with a heading and gains one line for each unmet level or prerequisite.
	/// </summary>
	private void UpdateDescription(SkillDef skillDef)
	{
		int skillLevel = this.m_playerData.GetSkillLevel(skillDef.ID);
		bool requirementsMet = true;
		if (this.m_playerData.HasSkill(skillDef.ID))
		{
			if (!skillDef.IsMaxValue(skillLevel))
			{
				this.m_buyButton.SetText(SGLocalisation.GetLocalisedString("UPGRADE"));
			}
		}
		else
		{
			this.m_requirementLabel.text = SGLocalisation.GetLocalisedString("SKILL_REQUIRED");
			if (this.m_playerData.GetLevel() < skillDef.LevelRequired)
			{
				requirementsMet = false;
				UILabel levelLabel = this.m_requirementLabel;
				// This appends a line of the form "\n- " + localized text + " " + the required
				// level.
				levelLabel.text = string.Concat(new object[] { levelLabel.text, "\n- ", SGLocalisation.GetLocalisedString("SKILL_REACH_LEVEL"), " ", skillDef.LevelRequired });
			}
			List<SkillDef.SkillRequired> requiredSkills = skillDef.GetRequiredSkills();
			GameDataAssets assetsData = GameData.GetInstance().GetAssetsData();
			if (requiredSkills != null)
			{
				for (int i = 0; i < requiredSkills.Count; i++)
				{
					// The definition is used only for the missing-skill message, so its name can
					// be shown.
					SkillDef requiredSkillDef = assetsData.GetSkillAssetByID(requiredSkills[i].ID);
					if (!UIScreen_ShopSkills.HasRequiredSkill(requiredSkills[i]))
					{
						requirementsMet = false;
						UILabel skillLabel = this.m_requirementLabel;
						skillLabel.text = string.Concat(skillLabel.text, "\n- ", string.Format(SGLocalisation.GetLocalisedString("SKILL_LEVEL_AT"), SGLocalisation.GetLocalisedString(requiredSkillDef.SkillName), requiredSkills[i].Level));
					}
				}
			}
			if (requirementsMet)
			{
				this.m_buyButton.SetText(SGLocalisation.GetLocalisedString("BUY"));
			}
		}
		// When requirements are met, the label is cleared and the button is shown unless the skill
		// is at its maximum. The button is enabled only if currency is at least the cost, and
		// effect values are filled only on this path.
		if (requirementsMet)
		{
			this.m_requirementLabel.text = string.Empty;
			if (!skillDef.IsMaxValue(skillLevel))
			{
				this.m_buyButton.gameObject.SetActive(true);
				if (this.m_playerData.GetCurrency(skillDef.CurrencyType) < SkillSystem.GetSkillCost(skillDef))
				{
					this.m_buyButton.SetEnabled(false);
				}
				else
				{
					this.m_buyButton.SetEnabled(true);
				}
			}
			else
			{
				this.m_buyButton.gameObject.SetActive(false);
			}
			this.UpdateSkillEffects(skillDef);
			return;
		}
		// If a requirement is unmet, the button is hidden and the effect labels are not refreshed.
		this.m_buyButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Damage skills use the damage labels. All other value types use only the first row of the
	/// effect labels.
	/// </summary>
	private void UpdateSkillEffects(SkillDef skillDef)
	{
		int skillLevel = this.m_playerData.GetSkillLevel(skillDef.ID);
		if (skillDef.ValueType == SkillDef.EValueType.Damage)
		{
			// An unowned skill, at level 0, shows its level-1 value as the current damage, and the
			// next label is not touched.
			if (skillLevel == 0)
			{
				this.m_currentDamageLabel.text = skillDef.GetValue(skillLevel + 1).ToString();
			}
			else
			{
				this.m_currentDamageLabel.text = skillDef.GetValue(skillLevel).ToString();
				if (!skillDef.IsMaxValue(skillLevel))
				{
					this.m_nextDamageLabel.text = skillDef.GetValue(skillLevel + 1).ToString();
					this.m_nextDamageLabel.gameObject.SetActive(true);
				}
				else
				{
					this.m_nextDamageLabel.gameObject.SetActive(false);
				}
			}
			this.m_currentDamageLabel.gameObject.SetActive(true);
			return;
		}
		this.m_effectNameLabel[0].text = SGLocalisation.GetLocalisedString(skillDef.ValueText);
		// Only percentage values get a "%" suffix.
		string suffix = string.Empty;
		if (skillDef.ValueType == SkillDef.EValueType.Percentage)
		{
			suffix = "%";
		}
		float currentBonus = 0f;
		float nextBonus = 0f;
		// Some skills add a fixed base to both the current and the next value, and other IDs add
		// 0. For walls 2 to 5 that are not yet owned, the current value also includes the previous
		// wall's value. For example, with skill_wall1 worth 30, an unowned skill_wall2 shows 80 +
		// GetValue(level).
		switch (skillDef.ID)
		{
			case "skill_criticalpower":
			{
				currentBonus = 100f;
				nextBonus = 100f;
				break;
			}
			case "skill_mana":
			{
				currentBonus = 25f;
				nextBonus = 25f;
				break;
			}
			case "skill_wall1":
			{
				currentBonus = 50f;
				nextBonus = 50f;
				break;
			}
			case "skill_wall2":
			{
				if (!this.m_playerData.HasSkill("skill_wall2"))
				{
					currentBonus = 50f + SkillSystem.GetSkillValue("skill_wall1");
				}
				else
				{
					currentBonus = 50f;
				}
				nextBonus = 50f;
				break;
			}
			case "skill_wall3":
			{
				if (!this.m_playerData.HasSkill("skill_wall3"))
				{
					currentBonus = 50f + SkillSystem.GetSkillValue("skill_wall2");
				}
				else
				{
					currentBonus = 50f;
				}
				nextBonus = 50f;
				break;
			}
			case "skill_wall4":
			{
				if (!this.m_playerData.HasSkill("skill_wall4"))
				{
					currentBonus = 50f + SkillSystem.GetSkillValue("skill_wall3");
				}
				else
				{
					currentBonus = 50f;
				}
				nextBonus = 50f;
				break;
			}
			case "skill_wall5":
			{
				if (!this.m_playerData.HasSkill("skill_wall5"))
				{
					currentBonus = 50f + SkillSystem.GetSkillValue("skill_wall4");
				}
				else
				{
					currentBonus = 50f;
				}
				nextBonus = 50f;
				break;
			}
		}
		// For example, skill_mana with GetValue(2) = 10 and the Percentage type shows "35%".
		this.m_effectCurrentValueLabel[0].text = (currentBonus + skillDef.GetValue(skillLevel)).ToString() + suffix;
		if (!skillDef.IsMaxValue(skillLevel))
		{
			this.m_effectNextValueLabel[0].gameObject.SetActive(true);
			this.m_effectNextValueLabel[0].text = (nextBonus + skillDef.GetValue(skillLevel + 1)).ToString() + suffix;
		}
		else
		{
			this.m_effectNextValueLabel[0].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called only on a first purchase. get_all_skills fires when the owned-skill count equals the
	/// number of skill assets.
	/// </summary>
	private void UpdateBuyAchievements(SkillDef skillDef)
	{
		if (skillDef.ID == "spell_explosion1")
		{
			this.m_achievementManager.IncrementProgress("buy_first_spell", 1);
		}
		else if (skillDef.ID == "spell_lightingstrike2")
		{
			this.m_achievementManager.IncrementProgress("buy_lightning_strike2", 1);
		}
		else if (skillDef.ID == "skill_ballista1")
		{
			this.m_achievementManager.IncrementProgress("buy_ballista1", 1);
		}
		else if (skillDef.ID == "spell_tornado3")
		{
			this.m_achievementManager.IncrementProgress("buy_earth_tornado", 1);
		}
		else if (skillDef.ID == "skill_lavadyke")
		{
			this.m_achievementManager.IncrementProgress("buy_lava_dyke", 1);
		}
		if (this.m_playerData.GetSkillsCount() == GameData.GetInstance().GetAssetsData().GetSkillAssetsCount())
		{
			this.m_achievementManager.IncrementProgress("get_all_skills", 1);
		}
	}

	private void UpdateUpgradeAchievements(SkillDef skillDef)
	{
		// Only an upgrade that reaches the maximum level counts.
		if (!skillDef.IsMaxValue(this.m_playerData.GetSkillLevel(skillDef.ID)))
		{
			return;
		}
		if (skillDef.ID == "skill_wall1")
		{
			this.m_achievementManager.IncrementProgress("upgrade_wall1_max", 1);
		}
		else if (skillDef.ID == "spell_explosion1")
		{
			this.m_achievementManager.IncrementProgress("upgrade_explosion1_max", 1);
		}
		else if (skillDef.ID == "skill_mines1")
		{
			this.m_achievementManager.IncrementProgress("upgrade_trapmines1_max", 1);
		}
		else if (skillDef.ID == "skill_goldhunter")
		{
			this.m_achievementManager.IncrementProgress("upgrade_goldhunter_max", 1);
		}
		else if (skillDef.ID == "skill_transmutation")
		{
			this.m_achievementManager.IncrementProgress("upgrade_transmutation_max", 1);
		}
		else if (skillDef.ID == "skill_bargain")
		{
			this.m_achievementManager.IncrementProgress("upgrade_bargain_max", 1);
		}
		else if (skillDef.ID == "skill_haste")
		{
			this.m_achievementManager.IncrementProgress("upgrade_haste_max", 1);
		}
	}

	/// <summary>
	/// Re-reports achievements from the current player state each time the screen hides, calling
	/// IncrementProgress again for every condition that still holds. How repeated increments count
	/// is up to the achievements manager.
	/// </summary>
	private void UpdateAchievements()
	{
		GameDataAssets assetsData = GameData.GetInstance().GetAssetsData();
		if (this.m_playerData.GetSkillsCount() > 0)
		{
			this.m_achievementManager.IncrementProgress("buy_first_spell", 1);
		}
		if (this.m_playerData.GetSkillsCount() == assetsData.GetSkillAssetsCount())
		{
			this.m_achievementManager.IncrementProgress("get_all_skills", 1);
		}
		if (this.m_playerData.HasSkill("spell_lightingstrike2"))
		{
			this.m_achievementManager.IncrementProgress("buy_lightning_strike2", 1);
		}
		if (this.m_playerData.HasSkill("skill_ballista1"))
		{
			this.m_achievementManager.IncrementProgress("buy_ballista1", 1);
		}
		if (this.m_playerData.HasSkill("spell_tornado3"))
		{
			this.m_achievementManager.IncrementProgress("buy_earth_tornado", 1);
		}
		if (this.m_playerData.HasSkill("skill_lavadyke"))
		{
			this.m_achievementManager.IncrementProgress("buy_lava_dyke", 1);
		}
		// Each of these looks up the skill definition by ID and tests the player's current level
		// for it, whether or not the skill is owned.
		if (assetsData.GetSkillAssetByID("skill_wall1").IsMaxValue(this.m_playerData.GetSkillLevel("skill_wall1")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_wall1_max", 1);
		}
		if (assetsData.GetSkillAssetByID("spell_explosion1").IsMaxValue(this.m_playerData.GetSkillLevel("spell_explosion1")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_explosion1_max", 1);
		}
		if (assetsData.GetSkillAssetByID("skill_mines1").IsMaxValue(this.m_playerData.GetSkillLevel("skill_mines1")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_trapmines1_max", 1);
		}
		if (assetsData.GetSkillAssetByID("skill_goldhunter").IsMaxValue(this.m_playerData.GetSkillLevel("skill_goldhunter")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_goldhunter_max", 1);
		}
		if (assetsData.GetSkillAssetByID("skill_transmutation").IsMaxValue(this.m_playerData.GetSkillLevel("skill_transmutation")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_transmutation_max", 1);
		}
		if (assetsData.GetSkillAssetByID("skill_bargain").IsMaxValue(this.m_playerData.GetSkillLevel("skill_bargain")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_bargain_max", 1);
		}
		if (assetsData.GetSkillAssetByID("skill_haste").IsMaxValue(this.m_playerData.GetSkillLevel("skill_haste")))
		{
			this.m_achievementManager.IncrementProgress("upgrade_haste_max", 1);
		}
	}
}
