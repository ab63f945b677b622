/*
 * Gives the ranged enemy the same move, attack or idle choice as the melee enemy. Attacking
 * switches to the shared ranged attack state, which reads the projectile prefab and origin exposed
 * here.
 */
using UnityEngine;

public class AIEnemyRange : AIEnemy 
{
	/// <summary>
	/// Both must be assigned, because the ranged attack state uses the prefab and reads the
	/// origin's transform position when it fires.
	/// </summary>
	[SerializeField] private GameObject m_projectile;
	[SerializeField] private GameObject m_projectileOrigin;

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
		// This is the state that later casts this enemy back to AIEnemyRange for its projectile
		// data.
		m_currentState = AIStatesContainer.GetInstance().StateAttackRange;
	}

	public GameObject ProjectilePrefab
	{
		get{ return m_projectile;}
	}

	public GameObject ProjectileOrigin
	{
		get{ return m_projectileOrigin;}
	}
}
