using UnityEngine;

public class SGParticlePlayOnEnable : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem m_particle;

	void OnEnable()
	{
		// Stop all particles in child gameobjects
		m_particle.Stop(true);
		m_particle.Play(true);
	}
}
