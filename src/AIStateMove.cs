/*
 * Moves the enemy toward -x at CurrentSpeed units per second, stopping other animations to start
 * the move animation when needed.
 */
using UnityEngine;

public class AIStateMove : AIState
{
	public AIStateMove()
	{
		m_state = AIState.State.Moving;
	}

	public override void Update( AIEnemy enemy )
	{
		AIAnimationController animController = enemy.AnimationController;

		if(!animController.IsMoving())
		{
			animController.GetAnimation().Stop();
			animController.PlayMove();
		}

		Vector3 pos = enemy.CachedTransform.position;
		pos.x += Time.deltaTime * enemy.CurrentSpeed * Vector3.left.x;
		enemy.CachedTransform.position = pos;
	}
}
