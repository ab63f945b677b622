/*
 * Instant-death effect: on the first frame with an enemy attached, it deals damage equal to the
 * enemy's Health. The flag, cleared in OnEnable, keeps later frames from repeating it.
 */
using UnityEngine;

public class EffectInstantDeath : Effect
{
  private bool m_isEffectApplied;

  private void Awake()
  {
    m_type = Effect.EType.InstantDeath;
  }

  private void OnEnable()
  {
    base.OnEnable();

    m_isEffectApplied = false;
  }

  private void Update()
  {
    base.Update();

    if (m_enemy == null)
      return;

    if (!m_isEffectApplied)
    {
      m_enemy.ApplyDamage(m_enemy.Health,true);
      m_isEffectApplied = true;
    }
  }
}
