/*
 * Exposes the window's title and description labels so other code can set their text directly.
 */
using UnityEngine;

public class UISkillInfoWindow : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private UILabel m_title 		= null;
	[SerializeField]
	private UILabel m_description	= null;

	//=====================================================================================
	// Properties
	//=====================================================================================
	public UILabel Title
	{
		// Returns the inspector-assigned label itself, so callers edit it in place.
		get { return m_title; }
	}

	public UILabel Description
	{
		get { return m_description; }
	}
}
