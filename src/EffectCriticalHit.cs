/*
 * Critical-hit effect: it only sets its type in Awake and otherwise keeps the base follow, timing
 * and despawn logic.
 */
using UnityEngine;

public class EffectCriticalHit : Effect
{
  private void Awake()
  {
    m_type = Effect.EType.CriticalHit;
  }
}
