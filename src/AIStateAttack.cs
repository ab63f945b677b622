/*
 * Runs an attack in three phases kept on the enemy: wind-up animation, then the effect when the
 * wind-up ends, then recovery before idle.
 */
using UnityEngine;

public abstract class AIStateAttack : AIState
{
	public override void Update( AIEnemy enemy )
	{
		AIAnimationController animController = enemy.AnimationController;
		if(enemy.AttackState == AIEnemy.ATTACK_STATE.IDLE)
		{
			animController.PlayAttackIn();
			enemy.AttackState = AIEnemy.ATTACK_STATE.ATTACK_IN;
		}
		
		// The checks run in sequence within one call, so a phase that has just started can advance
		// in the same frame if its animation is not playing.
		if(enemy.AttackState == AIEnemy.ATTACK_STATE.ATTACK_IN && !animController.IsAttackingIn())
		{
			//apply attack here!
			animController.PlayAttackOut();
			enemy.AttackState = AIEnemy.ATTACK_STATE.ATTACK_OUT;

			//apply attack effect
			ApplyAttackResult(enemy);
		}
		
		if(enemy.AttackState == AIEnemy.ATTACK_STATE.ATTACK_OUT && !animController.IsAttackingOut())
		{
			enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
			enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
		}
	}

	public virtual void ApplyAttackResult( AIEnemy enemy ) {}
}
