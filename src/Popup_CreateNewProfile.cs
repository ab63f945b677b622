/*
 * A profile-name popup that prefills the input with a default name, focuses it once shown, and
 * treats Back like the negative button so OnClickNegative runs if set.
 */
using UnityEngine;


public class Popup_CreateNewProfile : Popup_Base
{
	public override void OnEnable()
	{
		base.OnEnable();
		this.m_input.defaultText = "Agorai";
		this.m_input.value = "Agorai";
	}

	public override void OnShow()
	{
		base.OnShow();
		this.m_input.isSelected = true;
	}

	public override void OnKeyBack()
	{
		this.m_negativeButtonPressed = true;
		this.Close();
	}

	public void CreateNewProfile()
	{
		GameData instance = GameData.GetInstance();
		// The name comes from the label's displayed text.
		instance.CreateNewProfile(this.m_playerNameLabel.text);
	}

	[SerializeField]
	private UILabel m_playerNameLabel;

	[SerializeField]
	private UIInput m_input;
}
