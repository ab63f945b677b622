/*
 * Copies the fog, ambient light, skybox, halo and flare values set on this component into Unity's
 * global RenderSettings once, in Awake, then disables itself. ExecuteInEditMode makes Awake run in
 * the editor too, so a scene's settings apply there as well as at runtime.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SceneRenderSettings : MonoBehaviour
{
	private void Awake()
	{
		RenderSettings.fog = this.m_fog;
		RenderSettings.fogColor = this.m_fogColor;
		RenderSettings.fogMode = this.m_fogMode;
		RenderSettings.fogDensity = this.m_fogDensity;
		// Start and end distances only matter in Linear fog mode; density applies to the
		// exponential modes.
		RenderSettings.fogStartDistance = this.m_linearFogStart;
		RenderSettings.fogEndDistance = this.m_linearFogEnd;
		RenderSettings.ambientLight = this.m_ambientLight;
		RenderSettings.skybox = this.m_skyboxMaterial;
		RenderSettings.haloStrength = this.m_haloStrength;
		RenderSettings.flareStrength = this.m_flareStrength;
		// Disabling only stops further callbacks; the RenderSettings values stay in place.
		base.enabled = false;
	}

	[SerializeField]
	private bool m_fog;

	[SerializeField]
	private Color m_fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField]
	private FogMode m_fogMode = FogMode.ExponentialSquared;

	[SerializeField]
	private float m_fogDensity = 0.01f;

	[SerializeField]
	private float m_linearFogStart;

	[SerializeField]
	private float m_linearFogEnd = 300f;

	[SerializeField]
	private Color m_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);

	[SerializeField]
	private Material m_skyboxMaterial;

	[SerializeField]
	private float m_haloStrength = 0.5f;

	[SerializeField]
	private float m_flareStrength = 1f;
}
