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

	}

	void SetSpeedForShurikenSystems()
	{
	}
}
