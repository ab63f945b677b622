/*
 * Chooses each frame, after the base update, whether this melee enemy moves, attacks or idles. It
 * measures the distance to the target, then goes to the shared melee attack state when ready. A
 * stun clears attack readiness and skips the choice.
 */
using UnityEngine;

public class AIEnemyMelee : AIEnemy
{
	protected override void Update()
	{
		base.Update();
		if(m_currentHealth <= 0) return;

		if(m_currentState != null && m_currentState.GetState() == AIState.State.Stuned)
		{
			m_readyToAttack = false;
			return;
		}

		Vector3 targetPos = m_targetTransform.position;
		// Copying our own z means the distance uses only x and y.
		targetPos.z = transform.position.z;

		float distanceToTarget = Vector3.Distance(targetPos, transform.position);
		if(distanceToTarget > m_attackDistance)
		{
			//approach to target
			m_currentState = AIStatesContainer.GetInstance().StateMove;
		}
		else if ( m_readyToAttack ) 
		{
			GoToAttackState();
		}
		else if(m_currentState.GetState() != AIState.State.Attacking)
		{
			//idle until we are ready to attack
			m_currentState = AIStatesContainer.GetInstance().StateIdle;
		}
	}

	public override void GoToAttackState ()
	{
		base.GoToAttackState();
		m_currentState = AIStatesContainer.GetInstance().StateAttackMelee;
	}
}
