using UnityEngine;

/// <summary>
/// Once enabled, returns its object to the pool after m_time seconds of game time.
/// </summary>
public class SGDespawnWithTime : MonoBehaviour
{
	[SerializeField] private float m_time = 1.0f;

	private float m_elapsed;

	private void OnEnable()
	{
		m_elapsed = 0.0f;
	}

	private void Update()
	{
		m_elapsed += Time.deltaTime;
		if (m_elapsed >= m_time)
		{
			enabled = false;
			PoolBoss.Despawn(transform);
		}
	}
}
