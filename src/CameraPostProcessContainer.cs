/*
 * Keeps the first instance in a static and persists it across scene loads. It enables the vignette
 * only when the platform reports support for it.
 */
using UnityEngine;
using RENNOTIA.Debugging;
using RENNOTIA.FeatureSupport;

public class CameraPostProcessContainer : MonoBehaviour 
{
	[SerializeField] private FXPostProcess m_vignette;

	private static CameraPostProcessContainer s_instance;
	void Awake()
	{
		if(s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(this);
		}

		// Runs for every instance but writes through s_instance, the first one kept.
		EnableVignette = FeatureSupport.IsFeatureSupported(FeatureType.Vignette);
	}

	public static bool EnableVignette
	{
		get
		{
			return s_instance.m_vignette != null && s_instance.m_vignette.enabled;
		}

		set
		{
			if(s_instance.m_vignette != null)
			{
				s_instance.m_vignette.enabled = value;
			}
		}
	}
}
