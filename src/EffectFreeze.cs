/*
 * Freeze effect: each frame while an enemy is attached, it stops the enemy's animation and forces
 * the stunned state. Once elapsed time reaches the end-particle time, it swaps the start particle
 * object for the end one, once per activation. When the base timing ends the effect, it applies
 * its damage and sends the enemy back to its previous state.
 */
using UnityEngine;

public class EffectFreeze : Effect
{
  [SerializeField]
  private float m_damage;

  [SerializeField]
  private float m_endParticleTime;

  [SerializeField]
  private GameObject m_startEffect;

  [SerializeField]
  private GameObject m_endEffect;

  private bool m_isEndEffectPlayed;
  private EffectFreezeDef m_effectDef;

  private void Awake()
  {
    m_type = Effect.EType.Freeze;
  }

  private void OnEnable()
  {
    base.OnEnable();

    m_startEffect.SetActive(true);
    m_endEffect.SetActive(false);
    m_isEndEffectPlayed = false;
  }

  public override void Initialise()
  {
    base.Initialise();

    // Values from a definition passed earlier to SetEffectDef replace the serialized ones; without
    // one, the inspector values stay.
    if (m_effectDef != null)
    {
      m_damage = m_effectDef.Damage;
      m_endParticleTime = m_effectDef.EndParticleTime;
      m_duration = m_effectDef.Duration;
    }

    // Reset clears the enemy, so the enemy has to be assigned after Initialise.
    Reset();

    m_isInitialised = true;
  }

  private void Update()
  {
    base.Update();

    if (m_enemy == null)
      return;

    if (m_time >= m_endParticleTime && !m_isEndEffectPlayed)
    {
      m_startEffect.SetActive(false);
      m_endEffect.SetActive(true);
      m_isEndEffectPlayed = true;
    }

    m_enemy.AnimationController.StopAnimation();
    m_enemy.SetState(AIStatesContainer.GetInstance().StateStuned);
  }

  protected override void EffectEnd()
  {
    base.EffectEnd();

    m_enemy.ApplyDamage(m_damage,true);
    m_enemy.GoToPreviousState(); 
  }

  public override void SetEffectDef(EffectBaseDef effectDef)
  {
    if (effectDef.EffectType == EffectBaseDef.EType.Freeze)
      m_effectDef = effectDef as EffectFreezeDef;
  }

  public float Damage
  {
    get
    {
      return m_damage;
    }
  }
}
