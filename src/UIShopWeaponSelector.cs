/*
 * Selects the shop weapon whose collider enters this trigger: it deselects the previous weapon,
 * selects the new one, tells the shop, then fires the selection events. Each m_onWeaponSelected[i]
 * is paired by index with m_notifyIfWeapon[i]. A null entry means the event fires for any weapon;
 * otherwise it fires only when that weapon is the current one.
 */
using UnityEngine;

public class UIShopWeaponSelector : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private UIScreen_ShopWeapons m_shop 			= null;
	[SerializeField]
	private EventDelegate[] 	 m_onWeaponSelected = null; 
	[SerializeField]
	private UIShopWeapon[] 	 	 m_notifyIfWeapon = null;
	
	private UIShopWeapon 		 m_currentWeapon = null;
	private UIShopWeapon 		 m_previusWeapon = null;

	//=====================================================================================
	// In-Editor Methods.
	//=====================================================================================
	void Start()
	{
		m_currentWeapon = null; 
		m_previusWeapon = null;
	}

	void OnTriggerEnter(Collider collider)
	{
		// Only colliders tagged as weapons change the selection; anything else is ignored.
		if(collider.gameObject.tag == ThreeDefenders.TAG.WEAPON)
		{
			m_previusWeapon = m_currentWeapon;

			if(m_previusWeapon != null)
			{
				m_previusWeapon.SetSelected(false);
			}

			// This can be null if the tagged object has no UIShopWeapon, and the shop is still
			// told about that null selection.
			m_currentWeapon = collider.GetComponent<UIShopWeapon>();

			if(m_currentWeapon != null)
			{
				m_currentWeapon.SetSelected(true);
			}

			m_shop.SelectWeapon(m_currentWeapon);

			// Notify objects that a weapon has been selected.
			for (int i = 0; i < m_onWeaponSelected.Length; i++) 
			{
				// The loop bound comes from m_onWeaponSelected, but m_notifyIfWeapon is indexed
				// too, so it needs at least as many entries.
				bool notifyWeapon = true;
				
				// For example, if entry 2 names weapon A, event 2 fires only when A is selected.
				if(m_notifyIfWeapon[i] != null &&
				   m_currentWeapon != m_notifyIfWeapon[i])
				{
					notifyWeapon = false;
				}

				if(notifyWeapon)
				{
					m_onWeaponSelected[i].Execute();
				}
			}
		}
	}
}
