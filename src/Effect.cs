/*
 * Base for pooled status effects that follow an enemy. While an enemy is attached, Update moves
 * the effect to the enemy's position. Elapsed time grows every frame. When the enemy dies (if
 * despawn-on-death is set) or a positive, non-infinite duration runs out, Update calls the
 * EffectEnd hook, then Reset, then returns the object to PoolBoss. OnEnable resets state so a
 * reused instance starts fresh, and subclasses set m_type in Awake and override the virtual hooks.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
  public enum EType
  {
    Default,
    Poison,
    Freeze,
    PushBack,
    Stun,
    InstantDeath,
    CriticalHit
  };

  [SerializeField]
  protected float m_duration;

  protected EType m_type;
  protected bool m_infinite;
  protected bool m_isInitialised;
  protected AIEnemy m_enemy;
  protected float m_time;

  [SerializeField]
  protected bool m_despawnOnEnemyDeath = true;

  public AIEnemy Enemy
  {
    get
    {
      return m_enemy;
    }
    set
    {
      m_enemy = value;
    }
  }

  public float Duration
  {
    get
    {
      return m_duration;
    }
    set
    {
      m_duration = value;
    }
  }

  public bool Infinite
  {
    get
    {
      return m_infinite;
    }
    set
    {
      m_infinite = value;
    }
  }

  protected void OnEnable()
  {
    Reset();
  }

  public virtual void Initialise()
  {
  }

  protected void Update()
  {
    if (m_enemy != null)
      transform.position = m_enemy.CachedTransform.position;

    if (m_enemy != null && m_enemy.CurrentHealth <= 0 && m_despawnOnEnemyDeath ||(m_time >= m_duration && m_duration > 0 && !m_infinite))
    { 
      // EffectEnd must run before Reset, because Reset nulls m_enemy and subclass hooks still use
      // it.
      EffectEnd();
      Reset();
      PoolBoss.Despawn(transform);
      return;
    }

    m_time += Time.deltaTime;
  }

  protected virtual void EffectEnd()
  {
  }

  protected virtual void Reset()
  {
    m_enemy = null;
    m_time = 0;
  }

  public virtual void SetEffectDef(EffectBaseDef effectDef)
  {
  }

  public EType GetEffectType()
  {
    return m_type;
  }
}
