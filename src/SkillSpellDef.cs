/*
 * Spell variant of a skill definition that adds a cooldown, mana cost, slot sprite name, particle
 * prefab and marker object. It returns true from IsSpell so callers can tell spells apart from
 * other skills. Under opt-in JSON serialization, Json.NET writes only members marked JsonProperty,
 * here the five spell fields; the inherited SkillDef fields carry no such mark.
 */
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;

[JsonObject(MemberSerialization.OptIn)]
public class SkillSpellDef : SkillDef
{
  [JsonProperty]
  [ShowInInspector]
  [SerializeField]
  private float m_cooldown;

  [JsonProperty]
  [SerializeField]
  [ShowInInspector]
  private float m_manaCost;

  [ShowInInspector]
  [JsonProperty]
  [SerializeField]
  private string m_slotSpriteName;

  [SerializeField]
  [ShowInInspector]
  [JsonProperty]
  private GameObject m_particlePrefab;

  [SerializeField]
  [ShowInInspector]
  [JsonProperty]
  private GameObject m_marker;

  public override bool IsSpell()
  {
    return true;
  }

  public float Cooldown
  {
    get
    {
      return m_cooldown;
    }
  }

  public float ManaCost
  {
    get
    {
      return m_manaCost;
    }   
  }

  public string SlotSpriteName
  {
    get
    {
      return m_slotSpriteName;
    }
  }

  public GameObject ParticlePrefab
  {
    get
    {
      return m_particlePrefab;
    }
  }

  public GameObject SpellMarker
  {
    get
    {
      return m_marker;
    }
  }
}
