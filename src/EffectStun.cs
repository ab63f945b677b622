/*
 * Stun effect: each frame while an enemy is attached, it stops the enemy's animation and holds the
 * stunned state. When the base timing ends the effect, the enemy returns to its previous state.
 */
using UnityEngine;

public class EffectStun : Effect
{
  private void Awake()
  {
    m_type = Effect.EType.Stun;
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

    m_enemy.AnimationController.StopAnimation();
    m_enemy.SetState(AIStatesContainer.GetInstance().StateStuned);
  }


  protected override void EffectEnd()
  {
    base.EffectEnd();

    m_enemy.GoToPreviousState();  
  }
}
