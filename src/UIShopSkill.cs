/*
 * Shows one skill's shop tile from its SkillDef and the player's saved data: a cost panel, an
 * enabled or disabled icon, and a level badge. UpdateSkill runs on every enable. It returns early,
 * changing nothing, if game data, the skill definition or player data is missing. At max level the
 * cost is hidden and the icon enabled. Otherwise the cost is shown, the icon follows
 * UIScreen_ShopSkills.CheckBuyRequirements, and the cost is hidden again when the player's level
 * or prerequisite skills fall short.
 */
using UnityEngine;

public class UIShopSkill : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private GameObject	m_costPanel		= null;
	[SerializeField]
	private UILabel		m_costLabel		= null;
	[SerializeField]
	private GameObject	m_levelPanel	= null;
	[SerializeField]
	private UILabel		m_levelLabel	= null;
	[SerializeField]
	private GameObject	m_iconEnabled	= null;
	[SerializeField]
	private GameObject	m_iconDisabled	= null;
	[SerializeField]
	private SkillDef 	m_skillDef		= null;
	[SerializeField]
	private Transform	m_selectorPosition = null;

	//=====================================================================================
	// In-Editor Methods.
	//===================================================================================== 
	void OnEnable()
	{
		UpdateSkill();
	}

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void UpdateSkill()
	{
		GameData gameData = GameData.GetInstance();

		if(gameData == null || m_skillDef == null)
		{
			return;
		}

		GameDataPlayer playerData = gameData.GetPlayerData();

		if(playerData == null)
		{
			return;
		}

		// Max level is judged from the player's current level in this skill.
		bool isMaxLevel = m_skillDef.IsMaxValue(playerData.GetSkillLevel(m_skillDef.ID));

		// Hide the cost if the skill is at max level. 
		if(isMaxLevel)
		{
			m_costPanel.SetActive(false);
			m_iconDisabled.SetActive(false);
			m_iconEnabled.SetActive(true);
		}
		else
		{
			m_costPanel.SetActive(true);
			// The cost text is written even when the panel is hidden again below.
			m_costLabel.text = SkillSystem.GetSkillCost(m_skillDef).ToString();

			// Switch icon. 
			if(UIScreen_ShopSkills.CheckBuyRequirements(m_skillDef))
			{
				m_iconDisabled.SetActive(false);
				m_iconEnabled.SetActive(true);
			}
			else
			{
				m_iconDisabled.SetActive(true);
				m_iconEnabled.SetActive(false);
			}

			// Hide cost if the player does not meet the level requirement.
			if(playerData.GetLevel() < m_skillDef.LevelRequired ||
			   !UIScreen_ShopSkills.HasRequiredSkills(m_skillDef))
			{
				// This runs after the panel was activated above, so an unmet level or skill
				// requirement always ends with no cost shown. The icon choice made above is left
				// as it is.
				m_costPanel.SetActive(false);
			}
		}

		// Only show the level badge is the player has acquired the skill.
		if(playerData.HasSkill(m_skillDef.ID))
		{
			m_levelPanel.SetActive(true);
			int level = playerData.GetSkillLevel(m_skillDef.ID);
			m_levelLabel.text = level.ToString();
		}
		else
		{
			m_levelPanel.SetActive(false);
		}
	}

	//=====================================================================================
	// Getters & Setter.
	//=====================================================================================
	public SkillDef SkillDef
	{
		get { return m_skillDef; }
	}

	public Vector3 GetSelectorPosition()
	{
		// Returns the selector anchor's world-space position, not a local one.
		return m_selectorPosition.position;
	}
}
