/*
 * Moves a tornado effect straight ahead: each frame its Rigidbody velocity is set to its local
 * forward direction times m_speed, and it is turned to face along that velocity.
 */
using UnityEngine;

public class FXEarthTornado : MonoBehaviour
{
	protected Rigidbody m_cachedRigidbody;
	protected Transform m_cachedTransform;

	[SerializeField]
	protected float m_speed = 7;

	//------------
	// MONOBEHAVIOUR
	//------------

	// --------------------------------------------
	// Awake
	// --------------------------------------------
	private void Awake ()
	{
		m_cachedRigidbody = gameObject.GetComponent<Rigidbody>();
		m_cachedTransform = gameObject.GetComponent<Transform>();
	}

	// --------------------------------------------
	// Update
	// --------------------------------------------
	private void Update ()
	{
		// This replaces whatever velocity physics left, so each frame starts at 7 units per second
		// along its facing with the default speed.
		m_cachedRigidbody.velocity = m_cachedTransform.TransformDirection(Vector3.forward * m_speed);
		transform.LookAt(m_cachedTransform.position + m_cachedRigidbody.velocity);
	}
}
