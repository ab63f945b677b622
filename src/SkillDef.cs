/*
 * Inspector-edited definition of a purchasable skill: text, a base value and cost, a currency, a
 * level requirement, prerequisite skills, an effect prefab and an ordered list of upgrades. Level
 * 1 uses the base value, and each higher level reads the next upgrade, with levels past the list
 * clamped to the last one. MaxLevel counts the base level plus one per upgrade. SkillSpellDef
 * overrides IsSpell.
 */
using UnityEngine;
using Newtonsoft.Json;
using FullInspector;
using System.Collections.Generic;

[System.Serializable]
public class SkillDef : BaseScriptableObject
{
  [SerializeField]
  [ShowInInspector]
  protected string m_id;

  [SerializeField]
  [ShowInInspector]
  protected string m_name;

  [ShowInInspector]
  [SerializeField]
  protected string m_description;

  [SerializeField]
  [ShowInInspector]
  protected string m_valueText;

  [ShowInInspector]
  [SerializeField]
  protected float m_value;

  [ShowInInspector]
  [SerializeField]
  protected int m_cost;

  [ShowInInspector]
  [SerializeField]
  protected EValueType m_valueType = EValueType.Generic;

  [ShowInInspector]
  [SerializeField]
  protected ECurrencyType m_currencyType;

  [SerializeField]
  [ShowInInspector]
  protected List<Upgrade> m_upgrades;

  [SerializeField]
  [ShowInInspector]
  protected int m_levelRequired;

  [SerializeField]
  [ShowInInspector]
  protected List<SkillRequired> m_requiredSkills;

  [ShowInInspector]
  [SerializeField]
  protected GameObject m_effect;

  [ShowInInspector]
  [SerializeField]
  protected bool m_showValue = true;

  /// <summary>
  /// Prerequisite entry naming another skill by ID and the level it needs; with opt-in JSON, only
  /// JsonProperty fields are serialized.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class SkillRequired
  {
    [ShowInInspector]
    [JsonProperty]
    [SerializeField]
    private string m_id;

    [ShowInInspector]
    [JsonProperty]
    [SerializeField]
    private int m_level;

    public string ID
    {
      get
      {
        return m_id;
      }
    }

    public int Level
    {
      get
      {
        return m_level;
      }
    }
  }

  /// <summary>
  /// One upgrade step: the value it grants and its price.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class Upgrade
  {
    [SerializeField]
    [ShowInInspector]
    [JsonProperty]
    private float m_value;

    [JsonProperty]
    [ShowInInspector]
    [SerializeField]
    private int m_cost;

    public float Value
    {
      get
      {
        return m_value;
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

  public enum EValueType
  {
    Generic,
    Percentage,
    Damage,
    Health,
    Mana
  }

  /// <summary>
  /// Level 0 gives the base cost, and level n reads upgrade n-1: with two upgrades, level 1 gives
  /// the first upgrade's cost and level 2 or above gives the second's. GetCost(n) and GetValue(n+1)
  /// read the same entry, so each upgrade pairs its price with the value it grants.
  /// </summary>
  public virtual int GetCost(int level)
  {
    if (level == 0)
      return m_cost;

    if (m_upgrades != null)
    {
      if (level - 1 < m_upgrades.Count)
        return m_upgrades[level - 1].Cost;
      else
        return m_upgrades[m_upgrades.Count - 1].Cost;
    }

    return m_cost;
  }

  /// <summary>
  /// Level 0 yields 0, level 1 the base value, and level n reads upgrade n-2: with two upgrades,
  /// level 3 and any higher level give the second upgrade's value. Without an upgrade list, levels
  /// above 1 yield 0.
  /// </summary>
  public float GetValue(int level)
  {
    if (level == 0)
      return 0;

    if (level == 1)
      return m_value;

    if (m_upgrades != null)
    {
      if (level - 2 < m_upgrades.Count)
        return m_upgrades[level - 2].Value;
      else
        return m_upgrades[m_upgrades.Count - 1].Value;
    }

   return 0;
  }

  /// <summary>
  /// With k upgrades this is true from level k+1, which equals MaxLevel: for k=2, level 3 is max
  /// and level 2 is not. Without a list, only levels above 1 count.
  /// </summary>
  public bool IsMaxValue(int level)
  {
    if (m_upgrades != null)
    {
      if (level > m_upgrades.Count)
        return true;
    }
    else
    {
      if (level > 1)
        return true;
    }

    return false;
  }

  public int MaxLevel
  {
    get
    {
      if (m_upgrades != null)
        return m_upgrades.Count + 1;

      return 1;
    }
  }

  public virtual bool IsSpell()
  {
    return false;
  }

  public string ID
  {
    get
    {
      return m_id;
    }
  }

  public string SkillName
  {
    get
    {
      return m_name;
    }
  }

  public ECurrencyType CurrencyType
  {
    get
    {
      return m_currencyType;
    }
  }

  public int LevelRequired
  {
    get
    {
      return m_levelRequired;
    }
  }

  public GameObject Effect
  {
    get
    {
      return m_effect;
    }
  }

  public string ValueText
  {
    get
    {
      return m_valueText;
    }
  }

  public string Description
  {
    get
    {
      return m_description;
    }
  }

  public bool IsValuePercentage
  {
    get
    {
      return m_valueType == EValueType.Percentage;
    }

  }

  public bool IsShowValue
  {
    get
    {
      return m_showValue;
    }
  }

  public EValueType ValueType
  {
    get
    {
      return m_valueType;
    }
  }

  public List<SkillRequired> GetRequiredSkills()
  {
    return m_requiredSkills;
  }
}
