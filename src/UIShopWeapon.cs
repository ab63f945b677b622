using UnityEngine;
using ThreeDefenders;

/// <summary>
/// One weapon tile in the shop carousel. It handles locked, selected, equipped and new-ribbon
/// visuals.
/// </summary>
public class UIShopWeapon : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private WeaponDef	m_weapon		= null;
	[SerializeField]
	private GameObject	m_costPanel		= null;
	[SerializeField]
	private UILabel		m_costLabel		= null;
	[SerializeField]
	private UILabel		m_equippedLabel	= null;
	[SerializeField]
	private UISprite	m_image			= null;
	[SerializeField]
	private GameObject	m_lock			= null;
	[SerializeField]
	private GameObject	m_newRibbon		= null;
	[SerializeField]
	private GameObject	m_scaleGroup	= null;
	[SerializeField]
	private float		m_selectedScale	= 1.0f;
	[SerializeField]
	private float		m_unselectedScale = 0.5f;
	private bool		m_isUnlocked 	= false;
	
	//=====================================================================================
	// Methods.
	//=====================================================================================
	// This is called once by UIScreen_ShopWeapons before it calls Update()
	// It is used to set the starting state of all weapons on Disable
	public void Initialise()
	{
		if(m_costLabel != null)
		{
			// Shows the cost for argument 0 of GetWeaponCost.
			m_costLabel.text = UIScreen_ShopWeapons.GetWeaponCost(m_weapon, 0).ToString();
		}

		// All weapons should be set off by default; only the selected
		// weapon has this set after it is established by the shop
		SetIsNew(false);
		SetEquipped(false);

		// Has the player reached the required level for this weapon
		GameDataPlayer player = GameData.GetInstance().GetPlayerData();
		// A weapon stays locked while its required level is above the player's level. It unlocks
		// when the two are equal.
		if(this.m_weapon.LevelRequired > player.GetLevel())
		{
			SetUnlocked(false);
		}
		else
		{
			SetUnlocked(true);
		}
		// After the lock state, so an unlocked weapon takes the unselected grey tint.
		SetSelected(false);
	}

	public void SetEquipped( bool isEquipped )
	{
		m_equippedLabel.gameObject.SetActive(isEquipped);
	}

	public void SetUnlocked( bool isUnlocked )
	{
		m_isUnlocked = isUnlocked;

		if(isUnlocked)
		{
			m_image.color = Color.white;
			m_lock.SetActive(false);
		}
		else
		{
			// Locked weapons are drawn black as a silhouette, with the lock icon on top.
			m_image.color = Color.black;
			m_lock.SetActive(true);
		}
	}

	public void SetSelected( bool isSelected )
	{
		if(isSelected) 
		{
			// Colour tweens run only when the weapon is unlocked, so a locked weapon keeps its
			// black tint when selected.
			if(m_isUnlocked)
			{
				TweenColor.Begin(m_image.gameObject, 0.1f, Color.white);
			}
			TweenScale.Begin(m_scaleGroup,		 0.1f, new Vector3(m_selectedScale, m_selectedScale, 1));
		}
		else
		{
			if(m_isUnlocked)
			{
				TweenColor.Begin(m_image.gameObject, 0.1f, Color.grey);
			}
			TweenScale.Begin(m_scaleGroup,		 0.1f, new Vector3(m_unselectedScale, m_unselectedScale, 1));
		}
	}

	public void ShowCost( bool isShow )
	{
		m_costPanel.gameObject.SetActive(isShow);
	}

	public void SetIsNew( bool isNew )
	{
		if(m_newRibbon != null)
		{
			m_newRibbon.SetActive(isNew);
		}
	}

	//=====================================================================================
	// Getters & Setters.
	//=====================================================================================
	public WeaponDef GetWeaponDefinition()
	{
		return m_weapon;
	}

	public UISprite GetImage()
	{
		return m_image;
	}
}
