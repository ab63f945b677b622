/*
 * A two-button popup set up through static fields: callers set Title, Message, SingleButton and
 * the two callbacks before opening it, and OnEnable copies them into the widgets. A button press
 * records which side was chosen and closes the popup; OnDisable then clears the statics and runs
 * the chosen callback. Because the configuration is static, all instances share it.
 */
using UnityEngine;

public class Popup_Base : Popup
{
	static Popup_Base()
	{
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// A null Title or Message leaves whatever text the label already has.
		if (this.m_title != null && Popup_Base.Title != null)
		{
			this.m_title.text = Popup_Base.Title;
		}
		if (this.m_message != null && Popup_Base.Message != null)
		{
			this.m_message.text = Popup_Base.Message;
		}
		if (Popup_Base.SingleButton)
		{
			this.m_negativeButton.gameObject.SetActive(false);
		}
		else
		{
			this.m_negativeButton.gameObject.SetActive(true);
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		// The callbacks are copied and the statics cleared before either is invoked, so a callback
		// that opens another popup can set new callbacks without them being wiped afterward.
		Popup_Base.OnClick onClickPositive = Popup_Base.OnClickPositive;
		Popup_Base.OnClick onClickNegative = Popup_Base.OnClickNegative;
		Popup_Base.OnClickPositive = null;
		Popup_Base.OnClickNegative = null;
		Popup_Base.SingleButton = false;
		// Only a press made while its callback was set counts; closing any other way, such as the
		// back key, runs neither callback.
		if (this.m_positiveButtonPressed && onClickPositive != null)
		{
			onClickPositive();
		}
		else if (this.m_negativeButtonPressed && onClickNegative != null)
		{
			onClickNegative();
		}
		onClickPositive = null;
		onClickNegative = null;
		this.m_positiveButtonPressed = false;
		this.m_negativeButtonPressed = false;
	}

	public void PressPositiveButton()
	{
		if (Popup_Base.OnClickPositive != null)
		{
			this.m_positiveButtonPressed = true;
		}
		this.Close();
	}

	public void PressNegativeButton()
	{
		if (Popup_Base.OnClickNegative != null)
		{
			this.m_negativeButtonPressed = true;
		}
		this.Close();
	}

	public static string Title = null;

	public static string Message = null;

	public static Popup_Base.OnClick OnClickPositive = null;

	public static Popup_Base.OnClick OnClickNegative = null;

	public static bool SingleButton = false;

	[SerializeField]
	protected UILabel m_title;

	[SerializeField]
	protected UILabel m_message;

	[SerializeField]
	protected UIButton m_positiveButton;

	[SerializeField]
	protected UIButton m_negativeButton;

	protected bool m_positiveButtonPressed;

	protected bool m_negativeButtonPressed;

	public delegate void OnClick();
}
