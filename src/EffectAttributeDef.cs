using System;
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;

/// <summary>
/// A stat bonus of the weapon (health, mana, critical, deflection, reduction, spell damage), read
/// by Player through Inventory.GetWeaponEffectValue.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EffectAttributeDef : EffectBaseDef
{
	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private float m_value;

	/// <summary>
	/// Only changes how the shop shows the value ("%").
	/// </summary>
	[ShowInInspector]
	[SerializeField]
	[JsonProperty]
	private bool m_isPercentage;

	public float Value
	{
		get { return m_value; }
	}

	public bool IsPercentage
	{
		get { return m_isPercentage; }
	}

	public override bool IsAttributeEffect
	{
		get { return true; }
	}
}
