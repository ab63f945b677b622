// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenColor): run in Update over
// stepped unscaled time, linear curve, delay, Once/PingPong, onFinished EventDelegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool m_started;
	private float m_delayLeft;
	private float m_factor;
	private int m_direction = 1;

	/// <summary>Progress 0..1 before the curve (linear here).</summary>
	public float tweenFactor
	{
		get { return m_factor; }
	}

	/// <summary>Advances one frame. A finished Once tween disables itself first and then runs onFinished,
	/// so a callback may restart it or replace the list.</summary>
	protected void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!m_started)
		{
			m_started = true;
			m_delayLeft = delay;
		}
		if (m_delayLeft > 0f)
		{
			m_delayLeft -= dt;
			if (m_delayLeft > 0f)
				return;
			dt = -m_delayLeft;
			m_delayLeft = 0f;
		}
		m_factor += (duration > 0f ? dt / duration : 1f) * m_direction;
		if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_factor = Mathf.Clamp01(m_factor);
			m_direction = -m_direction;
		}
		if (style == Style.Once && (duration <= 0f || (m_direction > 0 ? m_factor >= 1f - 1e-4f : m_factor <= 1e-4f)))
		{
			m_factor = m_direction > 0 ? 1f : 0f;
			OnUpdate(m_factor);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		OnUpdate(m_factor);
	}

	/// <summary>Applies the value at factor (0..1).</summary>
	protected abstract void OnUpdate(float factor);

	public void Play()
	{
		m_direction = 1;
		enabled = true;
	}

	public void PlayForward()
	{
		Play();
	}

	/// <summary>Back to the start of the current direction (the delay runs again), value applied at once.</summary>
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction < 0 ? 1f : 0f;
		OnUpdate(m_factor);
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	/// <summary>The tween of type T on go (added if missing), set to play forward once from the start.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.m_started = false;
		comp.m_factor = 0f;
		comp.m_direction = 1;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	protected void FinishAtOnce()
	{
		if (duration <= 0f)
		{
			OnUpdate(1f);
			enabled = false;
		}
	}
}

/// <summary>Fades the UIRect on its object, else every widget below it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private UIRect m_rect;
	private float m_value = 1f;

	private UIRect Rect
	{
		get
		{
			if (m_rect == null)
			{
				UIRect[] rects = GetComponents<UIRect>();
				m_rect = rects.Length > 0 ? rects[0] : null;
			}
			return m_rect;
		}
	}

	public float value
	{
		get
		{
			if (Rect != null)
				return Rect.alpha;
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			return widgets.Length > 0 ? widgets[0].alpha : m_value;
		}
		set
		{
			m_value = value;
			if (Rect != null)
			{
				Rect.alpha = value;
				return;
			}
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			for (int i = 0; i < widgets.Length; i++)
				widgets[i].alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.FinishAtOnce();
		return comp;
	}
}

/// <summary>Scales its transform (localScale).</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.FinishAtOnce();
		return comp;
	}
}

/// <summary>Moves its transform (localPosition).</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		comp.FinishAtOnce();
		return comp;
	}
}

/// <summary>Tints the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color m_value = Color.white;

	private UIWidget Widget
	{
		get
		{
			UIWidget[] widgets = GetComponents<UIWidget>();
			return widgets.Length > 0 ? widgets[0] : null;
		}
	}

	public Color value
	{
		get { return Widget != null ? Widget.color : m_value; }
		set
		{
			m_value = value;
			if (Widget != null)
				Widget.color = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.FinishAtOnce();
		return comp;
	}
}
