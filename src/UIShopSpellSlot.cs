/*
 * Holds one spell slot's icon and the ID of the spell in it, with -1 meaning the slot is empty.
 * SetSpell stores both the ID and the icon, SetIcon changes only the icon, and SetEmpty restores
 * the empty sprite and resets the ID to -1.
 */
using UnityEngine;

public class UIShopSpellSlot : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private int	 	m_slotID 		= 0;
	[SerializeField]
	private UISprite m_spellIcon	= null;
	[SerializeField] private string	 m_emptySpriteName = null;

	/// <summary>
	/// Starts at -1, so a slot counts as empty until SetSpell or the setter gives it an ID.
	/// </summary>
	private int		m_spellID		= -1;

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void SetSpell( int spellID, string spriteName )
	{
		m_spellID = spellID;
		m_spellIcon.spriteName = spriteName;
	}

	/// <summary>
	/// The stored SpellID is left unchanged, so the icon can show a different spell from the one
	/// recorded.
	/// </summary>
	public void SetIcon( string spriteName )
	{
		// Added to set a spell without storeing it in the data
		m_spellIcon.spriteName = spriteName;
	}

	public void SetEmpty()
	{
		m_spellIcon.spriteName = m_emptySpriteName;
		m_spellID = -1;
	}

	//=====================================================================================
	// Getters & Setters.
	//=====================================================================================
	public int SlotID
	{
		get { return m_slotID; }
	}

	public int SpellID
	{
		get { return m_spellID; }
		// Changes only the ID; the icon keeps whatever sprite it had.
		set { m_spellID = value; }
	}
}
