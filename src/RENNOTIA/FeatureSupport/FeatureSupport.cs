/*
 * On wake, sorts the device into a low, medium or high tier from its RAM and processor count. It
 * then records which of the configured features that tier allows, and other code queries that
 * record through a static lookup. The first instance to wake becomes the static one and is kept
 * across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

namespace RENNOTIA.FeatureSupport
{
	public class FeatureSupport : MonoBehaviour
	{
		/// <summary>
		/// The numbers order the tiers from low to high, and SetSupportedFeatures depends on that
		/// order when it compares tiers.
		/// </summary>
		public enum DeviceType
		{
			HighEnd = 2,
			MediumEnd = 1,
			LowEnd = 0
		}

		[System.Serializable]
		private class Feature
		{
			[SerializeField]
			private string m_name;

			[SerializeField]
			public FeatureType m_featureType;

			[SerializeField]
			public DeviceType m_supportedDevices;
		}

		[SerializeField]
		private List<Feature> m_features;

		[SerializeField]
		private int m_lowEndMemoryCutoff = 1024;

		[SerializeField]
		private int m_mediumEndMemoryCutoff = 2048;

		[SerializeField]
		private int m_mediumEndProcessorsCountCutoff = 4;

		private static FeatureSupport s_instance = null;

		private Dictionary<FeatureType, bool> m_supportedFeatures = new Dictionary<FeatureType, bool>();

		private DeviceType m_deviceType = DeviceType.HighEnd;

		private void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
				DontDestroyOnLoad(this);
			}

			DeviceType deviceType = DetectDevice();
			SetSupportedFeatures(deviceType);
		}

		public static bool IsFeatureSupported(FeatureType featureType)
		{
			// Support is the presence of a key; the stored bool is never read. Before any instance
			// wakes, this returns false.
			return s_instance != null && s_instance.m_supportedFeatures.ContainsKey(featureType);
		}

		private void SetSupportedFeatures(DeviceType deviceType)
		{
			for (int i = 0; i < m_features.Count; i++)
			{
				// A feature's value names the lowest tier that gets it. On a MediumEnd device (1),
				// features set to LowEnd (0) or MediumEnd (1) are added, and HighEnd (2) ones are
				// not.
				if (deviceType >= m_features[i].m_supportedDevices)
				{
					Debug.Log("[SGFeatureSupport] " + m_features[i].m_featureType.ToString() + " = " + "Supported");
					// Dictionary.Add throws if the same feature type is listed as supported twice.
					m_supportedFeatures.Add(m_features[i].m_featureType, true);
				}
				else
				{
					Debug.Log("[SGFeatureSupport] " + m_features[i].m_featureType.ToString() + " = " + "Not Supported");
				}
			}
		}

		private DeviceType DetectDevice()
		{
			int __systemMemorySize = SystemInfo.systemMemorySize;
			Debug.Log("[SGFeatureSupport] Device total RAM = " + __systemMemorySize);

			if (__systemMemorySize < m_lowEndMemoryCutoff)
			{
				Debug.Log("[SGFeatureSupport] Device is = " + "Low End");
				return DeviceType.LowEnd;
			}

			// With the default cutoffs, 3000 MB and 2 cores gives MediumEnd, 3000 MB and 8 cores
			// gives HighEnd, and 900 MB gives LowEnd whatever the core count.
			if ((__systemMemorySize < m_mediumEndMemoryCutoff) || (SystemInfo.processorCount < m_mediumEndProcessorsCountCutoff))
			{
				Debug.Log("[SGFeatureSupport] Device is = " + "Medium End");
				return DeviceType.MediumEnd;
			}

			Debug.Log("[SGFeatureSupport] Device is = " + "High End");
			return DeviceType.HighEnd;
		}

		private void SetQualitySettings(DeviceType deviceType)
		{
			switch (deviceType)
			{
				case DeviceType.HighEnd:
					QualitySettings.masterTextureLimit = 0;
					QualitySettings.blendWeights = BlendWeights.TwoBones;
					break;
				case DeviceType.MediumEnd:
					QualitySettings.masterTextureLimit = 1;
					QualitySettings.blendWeights = BlendWeights.OneBone;
					break;
				case DeviceType.LowEnd:
					QualitySettings.masterTextureLimit = 1;
					QualitySettings.blendWeights = BlendWeights.OneBone;
					break;
			}
		}
	}
}
