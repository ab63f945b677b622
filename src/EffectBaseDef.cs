using System;
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;

/// <summary>
/// One weapon effect in a WeaponDef: a stat bonus (EffectAttributeDef) or an effect carried by the
/// arrows (EffectPoisonDef, EffectFreezeDef) whose prefab holds the Effect component.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EffectBaseDef
{
	public enum EType
	{
		Health,
		Mana,
		CriticalChance,
		CriticalDamage,
		DamageDeflection,
		DamageReduction,
		SpellDamage,
		Poison,
		Freeze,
	}

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	protected EType m_effectType;

	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	protected GameObject m_effectPrefab;

	public EType EffectType
	{
		get { return m_effectType; }
	}

	public GameObject EffectPrefab
	{
		get { return m_effectPrefab; }
	}

	public virtual bool IsAttributeEffect
	{
		get { return false; }
	}
}
