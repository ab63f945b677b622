/*
 * Reward popup driven by static fields. SetUp stores the currency type, amount, optional title and
 * callback; OnSet builds the localised message and title from them; OnDisable runs the callback
 * and resets the amount, title and callback. SetUp must therefore be called before each showing.
 */
using UnityEngine;

public class Popup_ReceiveReward : Popup
{
	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private UILabel m_message;

	[SerializeField]
	private string m_titleString = "REWARD";

	public static ECurrencyType CurrencyRewardType;

	public static int CurrencyReward;

	public static string Title;

	public static Popup_Base.OnClick OnClickPositive;

	public override void OnSet(object data)
	{
		base.OnSet(data);
		// Any currency type other than HardCurrency uses the gold message.
		if (CurrencyRewardType == ECurrencyType.HardCurrency)
		{
			m_message.text = string.Format(SGLocalisation.GetLocalisedString("POPUP_RECEIVE_REWARD_CRYSTALS"), CurrencyReward);
		}
		else
		{
			m_message.text = string.Format(SGLocalisation.GetLocalisedString("POPUP_RECEIVE_REWARD_GOLD"), CurrencyReward);
		}
		// A null Title falls back to localising the serialized m_titleString.
		if (Title != null)
		{
			m_title.text = Title;
		}
		else
		{
			m_title.text = SGLocalisation.GetLocalisedString(m_titleString);
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		if (OnClickPositive != null)
		{
			OnClickPositive();
		}
		// CurrencyRewardType is not reset and keeps its last value until the next SetUp.
		CurrencyReward = 0;
		Title = null;
		OnClickPositive = null;
	}

	public static void SetUp(ECurrencyType currencyRewardType, int currencyReward, string title = null, Popup_Base.OnClick onClickPositive = null)
	{
		CurrencyRewardType = currencyRewardType;
		CurrencyReward = currencyReward;
		OnClickPositive = onClickPositive;
		Title = title;
	}
}
