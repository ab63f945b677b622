/*
 * Makes a summoner walk toward its target until it is in range, then enter the summon state
 * whenever it is ready and not already summoning. The summon state reads the unit prefab, spawn
 * point and amount from here and increments CurrentlySummoned. That count resets to zero on every
 * enable, so a reused instance starts with a full quota. When not ready, the current state is left
 * as it is.
 */
using UnityEngine;

public class AIEnemySummoner : AIEnemy {

	[SerializeField] private GameObject m_summonUnit;
	[SerializeField] private int m_summonAmount;
	[SerializeField] private Transform m_spawnPosition;
	[SerializeField] private ParticleSystem m_spawnEffect;

	/// <summary>
	/// Counts units spawned since the last enable; the summon state spawns nothing more once this
	/// reaches m_summonAmount.
	/// </summary>
	private int m_currentlySummoned;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		m_currentlySummoned = 0;
	}
	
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
		else if ( m_readyToAttack && (m_currentState.GetState() != AIState.State.Summoning) ) 
		{
			// The Summoning check keeps an active summon from being restarted each frame while
			// readiness is still set.
			GoToAttackState();
		}
	}

	public override void GoToAttackState ()
	{
		base.GoToAttackState();
		m_currentState = AIStatesContainer.GetInstance().StateSummon;
	}

	public void PlaySpawnEffect()
	{
		// The spawn effect is optional; if none is assigned, summoning plays no effect.
		if(m_spawnEffect != null)
		{
			m_spawnEffect.Play(true);
		}
	}

	public GameObject SummonUnit
	{
		get{ return m_summonUnit;}
	}

	public Transform SpawnPosition
	{
		get{ return m_spawnPosition;}
	}

	public int SummonAmount
	{
		get{ return m_summonAmount;}
	}

	public int CurrentlySummoned
	{
		get{ return m_currentlySummoned;}
		set{ m_currentlySummoned = value;}
	}
}
