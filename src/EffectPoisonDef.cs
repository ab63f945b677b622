/*
 * Holds a poison weapon effect's four tuning numbers as data only: private fields that are opted
 * into JSON and shown in the inspector, exposed read-only, with nothing here applying the poison.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;

/// <summary>
/// Poison arrows: Damage every WaitTime seconds and a speed reduction, for Duration seconds.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EffectPoisonDef : EffectBaseDef
{
	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_damage;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_speedReduction;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_waitTime;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_duration;

	/// <summary>
	/// Without this a new instance would report Health, the first EType value, as its type.
	/// </summary>
	public EffectPoisonDef()
	{
		m_effectType = EType.Poison;
	}

	public float Damage { get { return m_damage; } }
	public float SpeedReduction { get { return m_speedReduction; } }
	public float WaitTime { get { return m_waitTime; } }
	public float Duration { get { return m_duration; } }
}
