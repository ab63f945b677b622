using UnityEngine;

/// <summary>
/// The game's NGUI button: can be switched on and off as a whole and carries a caption label.
/// </summary>
public class SGUIButton : UIButton
{
	[SerializeField]
	private UILabel m_label = null;

	/// <summary>
	/// Enables or disables the button: its collider and its look (see UIButton.isEnabled).
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		this.isEnabled = isEnabled;
	}

	/// <summary>
	/// Sets the caption: the serialized label, else the first label below the button.
	/// </summary>
	public void SetText(string text)
	{
		if (m_label == null)
		{
			m_label = GetComponentInChildren<UILabel>();
		}

		if (m_label != null)
		{
			m_label.text = text;
		}
	}
}
