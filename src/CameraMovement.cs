/*
 * Pans the camera with drag gestures, moving it opposite to the drag. It then clamps x and z to
 * the bound rect and fixes the height at m_maxHeight. Handlers subscribe on enable and unsubscribe
 * on disable. IsMoving stays true from a drag until that drag ends.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour 
{
	/// <summary>
	/// The rect's x range limits world x and its y range limits world z.
	/// </summary>
	[SerializeField] private Rect bound;
	[SerializeField] private float m_speed = 1f;
	[SerializeField] private float m_maxHeight = 10f;

	private bool m_isEnabled = true;
	private bool m_isMoving = false;

	void OnEnable()
	{
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onDraggingEndE += OnDraggingEnd;
		m_isMoving = false;
	}
	
	void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onDraggingEndE -= OnDraggingEnd;
	}

	void OnDragging(DragInfo dragInfo)
	{
		if(!m_isEnabled) return;
		Vector2 delta = dragInfo.delta;
		transform.Translate(-delta.x * m_speed, -delta.y * m_speed, 0);		

		transform.position = new Vector3( Mathf.Clamp(transform.position.x, bound.xMin, bound.xMax), 
		                                 m_maxHeight, 
		                                 Mathf.Clamp(transform.position.z, bound.yMin, bound.yMax));
		m_isMoving = true;
	}

	void OnDraggingEnd(DragInfo dragInfo)
	{
		m_isMoving = false;
	}

	public void SetEnabled(bool isEnabled)
	{
		m_isEnabled = isEnabled;
	}

	public bool IsEnabled()
	{
		return m_isEnabled;
	}

	public bool IsMoving()
	{
		return m_isMoving;
	}
}
