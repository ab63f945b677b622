/*
 * Keeps the idle animation playing, restarting it only when another animation is playing instead.
 */
using UnityEngine;

public class AIStateIdle : AIState
{
	public AIStateIdle()
	{
		m_state = State.Idle;
	}

	public override void Update( AIEnemy enemy )
	{
		AIAnimationController animController = enemy.AnimationController;

		if(!animController.IsIdle())
		{
			animController.PlayIdle();
		}
	}
}
