/*
 * Push-back effect: on its first Update, it tweens the enemy backwards along its facing direction
 * by the force distance over 0.2 seconds, then despawns at once without using the base timing.
 */
using UnityEngine;

public class EffectPushBack : Effect
{
  [SerializeField]
  private float m_force;

  private void Awake()
  {
    m_type = Effect.EType.PushBack;
  }

  private void Update()
  {
    ApplyEffect(m_enemy,m_force);
    PoolBoss.Despawn(transform);
  }

  public static void ApplyEffect(AIEnemy enemy,float force)
  {
    Vector3 dest = enemy.CachedTransform.position;
    dest -= (enemy.CachedTransform.forward * force);

    TweenPosition.Begin(enemy.gameObject, 0.2f, dest);
  }

  public float Force
  {
    get
    {
      return m_force;
    }
    set
    {
      m_force = value;
    }
  }
}
