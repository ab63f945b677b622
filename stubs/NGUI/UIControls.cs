// Stand-in for NGUI's controls (buttons, progress bars/sliders/scroll bars, toggles, input, popup list, grid,
// scroll view, centre-on-child, UICamera, UIFollowTarget): they hold their state; no input, no drawing.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color disabledColor = Color.grey;

	private bool m_isEnabled = true;
	private Color m_defaultColor;
	private bool m_hasDefaultColor;

	/// <summary>Turning it off disables its colliders and tints its widget with disabledColor.</summary>
	public bool isEnabled
	{
		get { return enabled && m_isEnabled; }
		set
		{
			m_isEnabled = value;
			Collider[] colliders = GetComponents<Collider>();
			for (int i = 0; i < colliders.Length; i++)
				colliders[i].enabled = value;
			UIWidget[] widgets = GetComponents<UIWidget>();
			if (widgets.Length == 0)
				return;
			if (!m_hasDefaultColor)
			{
				m_defaultColor = widgets[0].color;
				m_hasDefaultColor = true;
			}
			widgets[0].color = value ? m_defaultColor : disabledColor;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField]
	protected float mValue = 1f;

	private float m_alpha = 1f;

	/// <summary>0..1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	/// <summary>Applied to the widgets under the bar.</summary>
	public float alpha
	{
		get { return m_alpha; }
		set
		{
			m_alpha = value;
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			for (int i = 0; i < widgets.Length; i++)
				widgets[i].alpha = value;
		}
	}

	public void ForceUpdate()
	{
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIToggle : MonoBehaviour
{
	[SerializeField]
	private bool mIsActive;

	public void Set(bool state)
	{
		mIsActive = state;
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField]
	private string mValue = "";

	public string defaultText = "";
	public bool isSelected;
	/// <summary>The label that shows the typed text (joined in the prefab).</summary>
	public UILabel label;

	/// <summary>A change shows in the label.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null)
				label.text = mValue;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public string value;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	/// <summary>Places the active children in one row, a cell apart, in hierarchy order.</summary>
	public void Reposition()
	{
		Transform t = transform;
		int cell = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				child.localPosition = new Vector3(cell++ * cellWidth, 0f, child.localPosition.z);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	/// <summary>Scrolling is not simulated: nothing to reset.</summary>
	public void ResetPosition()
	{
	}
}

public class UICenterOnChild : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
}

/// <summary>NGUI example script: keeps a HUD element over a world target. Holds its settings only (nothing is drawn).</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;
}
