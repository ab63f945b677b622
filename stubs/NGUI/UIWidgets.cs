// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel):
// they hold their state (text, sprite name, colour, alpha, fill, clipping offset); nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	protected float m_alpha = 1f;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public virtual float alpha
	{
		get { return m_alpha; }
		set { m_alpha = value; }
	}
}

public class UIWidget : UIRect
{
	protected Color m_color = Color.white;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public override float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}
}

public abstract class UIBasicSprite : UIWidget
{
	protected float m_fillAmount = 1f;

	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField]
	private string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	[SerializeField]
	private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UIPanel : UIRect
{
	/// <summary>Size of the clipped area in local space, centred on clipOffset.</summary>
	public Vector2 clipSize = new Vector2(300f, 200f);

	private Vector2 m_clipOffset;

	public Vector2 clipOffset
	{
		get { return m_clipOffset; }
		set { m_clipOffset = value; }
	}

	/// <summary>The clipped area's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float cx = m_clipOffset.x, cy = m_clipOffset.y;
			float hw = clipSize.x * 0.5f, hh = clipSize.y * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(cx - hw, cy - hh, 0f)),
				t.TransformPoint(new Vector3(cx - hw, cy + hh, 0f)),
				t.TransformPoint(new Vector3(cx + hw, cy + hh, 0f)),
				t.TransformPoint(new Vector3(cx + hw, cy - hh, 0f)),
			};
		}
	}
}
