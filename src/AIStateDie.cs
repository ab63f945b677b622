/*
 * Plays the die animation and marks the enemy dead, then sinks it once the animation stops. When
 * the body drops to SINK_POSITION, OnDeath runs and it goes back to the pool.
 */
using UnityEngine;

public class AIStateDie : AIState
{
	private const float SINK_POSITION = -1.2f;
	private const float SINKING_SPEED = 0.9f;
	public AIStateDie()
	{
		m_state = AIState.State.Dying;
	}

	public override void Update( AIEnemy enemy )
	{
		AIAnimationController animController = enemy.AnimationController;

		//first, play die animation
		if( !enemy.IsDead )
		{
			animController.PlayDie();
			enemy.IsDead = true;
		}
		//then sink into the ground
		else if ( !animController.IsDying())
		{

			Vector3 pos = enemy.CachedTransform.position;
			if(pos.y > SINK_POSITION)
			{
				// From y = 0, reaching -1.2 at 0.9 units per second takes about 1.33 seconds.
				pos.y -= (Time.deltaTime * SINKING_SPEED);
				enemy.CachedTransform.position = pos;
			}
			else
			{
				enemy.OnDeath();
				PoolBoss.Despawn(enemy.CachedTransform);
			}
		}
	}
}
