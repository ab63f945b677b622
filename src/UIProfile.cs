/*
 * Displays one saved profile: the player name, a localised level line and the save date. It keeps
 * the profile object so GetProfileData can return it to whoever handles the row.
 */
using UnityEngine;

public class UIProfile : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Values.
	//=====================================================================================
	[SerializeField]
	private UILabel 	m_playerName	= null;
	[SerializeField]
	private UILabel		m_playerLevel	= null;
	[SerializeField]
	private UILabel		m_timeStamp		= null;
	[SerializeField]
	private UIButton	m_deleteButton	= null;

	// Data Holder.
	GameDataProfile	m_profile		= null;

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void SetUp( GameDataProfile profile )
	{
		m_profile = profile;
		m_playerName.text = profile.PlayerName;

		// The localised "PLAYER_LEVEL" string receives the level as {0}.
		m_playerLevel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL"), profile.PlayerLevel);
		// The dd-MM-yyyy pattern gives a two-digit day and month and a four-digit year, joined by
		// hyphens.
		m_timeStamp.text = string.Format("{0:dd-MM-yyyy}", profile.TimeStamp);

		// SetUp always re-shows the delete button, so ShowDeleteButton(false) must be called after
		// SetUp to hide it.
		m_deleteButton.gameObject.SetActive(true);
	}

	public void ShowDeleteButton( bool show )
	{
		m_deleteButton.gameObject.SetActive(show);
	}

	public GameDataProfile GetProfileData()
	{
		return m_profile;
	}
}
