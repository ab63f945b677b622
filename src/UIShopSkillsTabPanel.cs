/*
 * Extends UIButton with four inspector-assigned GameObject arrays for on, off, activate and
 * deactivate states.
 */
using UnityEngine;

public class UIShopSkillsTabPanel : UIButton
{
	[SerializeField]
	private GameObject[] m_stateOn			= null;
	[SerializeField]
	private GameObject[] m_stateOff			= null;
	[SerializeField]
	private GameObject[] m_activate			= null;
	[SerializeField]
	private GameObject[] m_deactivate		= null;
}
