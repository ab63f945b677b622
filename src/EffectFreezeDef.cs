using System;
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;

/// <summary>
/// Freezing arrows: the enemy stands still for Duration seconds and takes Damage once when the
/// freeze ends; the end particles start at EndParticleTime.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EffectFreezeDef : EffectBaseDef
{
	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_damage;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_endParticleTime;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_duration;

	public EffectFreezeDef()
	{
		m_effectType = EType.Freeze;
	}

	public float Damage { get { return m_damage; } }
	public float EndParticleTime { get { return m_endParticleTime; } }
	public float Duration { get { return m_duration; } }
}
