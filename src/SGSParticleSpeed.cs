using UnityEngine;

/// <summary>
/// Update also runs in the editor, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class SGSParticleSpeed : MonoBehaviour
{
	float prevSpeed = 0;
	[SerializeField]
	float m_speed = 1;

	void Update ()
	{
		if (m_speed != prevSpeed)
		{
			SetSpeedForShurikenSystems();
		}
	}

	/// <summary>
	/// Every particle system on this object and its children plays at m_speed times its normal rate.
	/// </summary>
	void SetSpeedForShurikenSystems()
	{
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
		{
			system.playbackSpeed = m_speed;
		}
		prevSpeed = m_speed;
	}
}
