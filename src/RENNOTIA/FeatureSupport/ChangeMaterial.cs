/*
 * Swaps the target renderer's material once, and only if the chosen feature is supported on this
 * device.
 */
using UnityEngine;

namespace RENNOTIA.FeatureSupport
{
	public class ChangeMaterial : MonoBehaviour
	{
		[SerializeField]
		private MeshRenderer m_mesh;

		[SerializeField]
		private Material m_featuredMaterial;

		[SerializeField]
		private FeatureType m_feature;

		private void Start()
		{
		}

		private void Awake()
		{
			// This reads false unless a FeatureSupport instance has already run its Awake.
			if (FeatureSupport.IsFeatureSupported(m_feature))
			{
				m_mesh.material = m_featuredMaterial;
			}

			enabled = false;
			
		}
	}
}
