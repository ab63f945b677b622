// Stand-in for NGUI's controls (buttons, progress bars/sliders/scroll bars, toggles, input, popup list, grid,
// scroll view, centre-on-child, UICamera, UIFollowTarget): real state and onChange/onClick EventDelegates; no input, no drawing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public Color disabledColor = Color.grey;

	protected bool m_isEnabled = true;

	public virtual bool isEnabled
	{
		get { return enabled && m_isEnabled; }
		set { m_isEnabled = value; }
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	private Color m_defaultColor;
	private bool m_hasDefaultColor;

	/// <summary>Turning it off disables its colliders and tints its widget with disabledColor.</summary>
	public override bool isEnabled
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

	/// <summary>What UICamera sends on a click: runs onClick while the button is enabled.</summary>
	protected virtual void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	protected float mValue = 1f;

	private float m_alpha = 1f;

	/// <summary>0..1; a change runs onChange.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue)
				return;
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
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

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	/// <summary>A change runs onChange.</summary>
	public void Set(bool state)
	{
		if (state == mIsActive)
			return;
		mIsActive = state;
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private string mValue = "";

	public string defaultText = "";
	public bool isSelected;
	/// <summary>The label that shows the typed text (joined in the prefab).</summary>
	public UILabel label;

	/// <summary>A change shows in the label and runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue)
				return;
			mValue = v;
			if (label != null)
				label.text = v;
			UIInput previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (value == mSelectedItem)
				return;
			mSelectedItem = value;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per row (column when vertical); 0 puts everything on one line.</summary>
	public int maxPerLine;
	public bool hideInactive = true;

	/// <summary>The children that take a cell, in hierarchy order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	/// <summary>Places the children cell by cell, left to right and top to bottom (columns first when vertical).</summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -across * cellHeight, z)
				: new Vector3(across * cellWidth, -along * cellHeight, z);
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
