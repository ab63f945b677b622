/*
 * Poison effect: on the first frame with an enemy attached, it lowers the enemy's speed once. It
 * then deals its damage whenever the accumulated interval time reaches the interval. When the base
 * timing ends the effect, it restores the speed by passing the negated reduction. Initialise
 * copies values from a definition set earlier through SetEffectDef.
 */
using UnityEngine;


public class EffectPoison : Effect
{
  [SerializeField]
  private float m_damage;

  [SerializeField]
  private float m_speedReduction;

  [SerializeField]
  private float m_interval;


  private float m_intervalTime;
  private bool m_speedReduced = false;
  private EffectPoisonDef m_effectDef;

  public float Damage
  {
    get
    {
      return m_damage;
    }
    set
    {
      m_damage = value;
    }
  }

  public float SpeedReduction
  {
    get
    {
      return m_speedReduction;
    }
    set
    {
      m_speedReduction = value;
    }
  }

  public float Interval
  {
    get
    {
      return m_interval;
    }
    set
    {
      m_interval = value;
    }
  }

  private void Awake()
  {
    m_type = Effect.EType.Poison;
  }

  public override void Initialise()
  {
    base.Initialise();

    if (m_effectDef != null)
    {
      m_damage = m_effectDef.Damage;
      m_speedReduction = m_effectDef.SpeedReduction;
      m_interval = m_effectDef.WaitTime;
      m_duration = m_effectDef.Duration;
    }

    Reset();
    m_isInitialised = true;
  }

  private void OnEnable()
  {
    base.OnEnable();
  }

  private void Update()
  {
    base.Update();

    if (m_enemy == null)
      return;

    if (!m_speedReduced)
    {
      m_enemy.ReduceSpeed(m_speedReduction);
      m_speedReduced = true;
    }

    // Time is added only on frames without a hit, and the interval is subtracted rather than
    // zeroed, so overshoot carries over: with interval 1 and accumulated 1.03, the frame deals
    // damage and 0.03 remains. An interval of 0 or less deals damage every frame.
    if (m_intervalTime >= m_interval)
    {
      m_enemy.ApplyDamage(m_damage,false);
      m_intervalTime -= m_interval;
    }
    else
    {
      m_intervalTime += Time.deltaTime;
    }
  }

  protected override void Reset()
  {
    base.Reset();
    m_intervalTime = 0;
    m_speedReduced = false;
  }

  protected override void EffectEnd()
  {
    base.EffectEnd();

    // EffectEnd runs before Reset clears the flag, so speed is restored only when the reduction
    // was actually applied.
    if (m_enemy != null && m_speedReduced)
    {
      m_enemy.ReduceSpeed(-m_speedReduction);
    }
  }

  public override void SetEffectDef(EffectBaseDef effectDef)
  {
    if (effectDef.EffectType == EffectBaseDef.EType.Poison)
      m_effectDef = effectDef as EffectPoisonDef;
  }
}
