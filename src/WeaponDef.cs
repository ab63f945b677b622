/*
 * Inspector-edited definition of a purchasable weapon: text, a damage range, cost and currency,
 * level requirement, prefab, effect definitions, and upgrade entries that each carry their own
 * damage range, cost and effects. Index lookups return null when the list is missing or the index
 * is past its end. Effect queries scan in list order and report the first match.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;
using System.Collections.Generic;

[Serializable]
public class WeaponDef : BaseScriptableObject
{
  [ShowInInspector]
  [SerializeField]
  private string m_id;

  [ShowInInspector]
  [SerializeField]
  private string m_name;

  [ShowInInspector]
  [SerializeField]
  private string m_description;

  [ShowInInspector]
  [SerializeField]
  private int m_minDamage;

  [ShowInInspector]
  [SerializeField]
  private int m_maxDamage;

  [ShowInInspector]
  [SerializeField]
  private int m_cost;

  [ShowInInspector]
  [SerializeField]
  private ECurrencyType m_currencyType;

  [ShowInInspector]
  [SerializeField]
  private int m_levelRequired;

  [ShowInInspector]
  [SerializeField]
  private GameObject m_weaponPrefab;

  [ShowInInspector]
  [SerializeField]
  private List<EffectBaseDef> m_effects;

  [ShowInInspector]
  [SerializeField]
  private List<UpgradeDef> m_upgrades;

  /// <summary>
  /// One upgrade step; only its JsonProperty fields take part in opt-in JSON serialization.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class UpgradeDef
  {
    [ShowInInspector]
    [SerializeField]
    [JsonProperty]
    private int m_minDamage;

    [ShowInInspector]
    [SerializeField]
    [JsonProperty]
    private int m_maxDamage;

    [ShowInInspector]
    [SerializeField]
    [JsonProperty]
    private int m_cost;

    [ShowInInspector]
    [SerializeField]
    [JsonProperty]
    private List<EffectBaseDef> m_effects;

    /// <summary>
    /// Only the upper bound is checked, so index must be zero or more; a missing list, or an index
    /// at or past Count, returns null.
    /// </summary>
    public EffectBaseDef GetEffect(int index)
    {
      if (m_effects != null && index < m_effects.Count)
        return m_effects[index];

      return null;
    }

    /// <summary>
    /// Unlike GetEffect, this reads m_effects directly, so the list must be assigned. It returns
    /// the Value of the first effect of the given type that is an EffectAttributeDef, skipping
    /// same-type effects of other classes. It returns 0 when none match, which cannot be told apart
    /// from a stored value of 0.
    /// </summary>
    public float GetEffectValue(EffectBaseDef.EType effectType)
    {
      for (int i = 0; i < m_effects.Count; i++)
      {
        if (m_effects[i].EffectType == effectType && m_effects[i] is EffectAttributeDef)
        {
          EffectAttributeDef result = m_effects[i] as EffectAttributeDef;

          if (result != null)
            return result.Value;
        }
      }

      return 0;
    }

    public int MinimumDamage
    {
      get
      {
        return m_minDamage;
      }
    }

    public int MaximumDamage
    {
      get
      {
        return m_maxDamage;
      }
    }

    public int Cost
    {
      get
      {
        return m_cost;
      }
    }
  }

  public EffectBaseDef GetEffect(int index)
  {
    if (m_effects != null && index < m_effects.Count)
      return m_effects[index];

    return null;
  }

  public UpgradeDef GetUpgradeDef(int index)
  {
    if (m_upgrades != null && index < m_upgrades.Count)
      return m_upgrades[index];

    return null;
  }

  /// <summary>
  /// Matches on type alone, whatever the definition class, and needs m_effects assigned, whereas
  /// EffectsCount treats a missing list as zero.
  /// </summary>
  public bool HasEffect(EffectBaseDef.EType effectType)
  {
    for (int i = 0; i < m_effects.Count;i++)
    {
      if (m_effects[i].EffectType == effectType)
        return true;
    }

    return false;
  }

  /// <summary>
  /// Same lookup as UpgradeDef.GetEffectValue, but over the weapon's base effects: the first
  /// EffectAttributeDef of the type wins, otherwise 0.
  /// </summary>
  public float GetEffectValue(EffectBaseDef.EType effectType)
  {
    for (int i = 0; i < m_effects.Count; i++)
    {
      if (m_effects[i].EffectType == effectType && m_effects[i] is EffectAttributeDef)
      {
        EffectAttributeDef result = m_effects[i] as EffectAttributeDef;

        if (result != null)
          return result.Value;
      }
    }

    return 0;
  }

  public int EffectsCount
  {
    get
    {
      if (m_effects != null)
        return m_effects.Count;

      return 0;
    }
  }

  public int UpgradesCount
  {
    get
    {
      if (m_upgrades != null)
        return m_upgrades.Count;

      return 0;
    }
  }

  /// <summary>
  /// Base level plus one per upgrade: three upgrades give a max level of 4, and no list gives 1.
  /// </summary>
  public int MaxLevel
  {
    get
    {
      if (m_upgrades != null)
        return m_upgrades.Count + 1;

      return 1;
    }
  }

  public string ID
  {
    get
    {
      return m_id;
    }
  }

  public string WeaponName
  {
    get
    {
      return m_name;
    }
  }

  public string Description
  {
    get
    {
      return m_description;
    }
  }

  public int MinimumDamage
  {
    get
    {
      return m_minDamage;
    }
  }

  public int MaximumDamage
  {
    get
    {
      return m_maxDamage;
    }
  }

  public int Cost
  {
    get
    {
      return m_cost;
    }
  }

  public ECurrencyType CurrencyType
  {
    get
    {
      return m_currencyType;
    }
  }

  public GameObject WeaponPrefab
  {
    get
    {
      return m_weaponPrefab;
    }
  }

  public int LevelRequired
  {
    get
    {
      return m_levelRequired;
    }
  }
}
