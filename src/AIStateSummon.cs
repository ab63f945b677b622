/*
 * Summon attack: each completed wind-up spawns one unit from the pool at the spawn point, facing
 * -x. The unit is registered with the game manager, and the spawn effect plays.
 */
using UnityEngine;

public class AIStateSummon : AIStateAttack 
{
	public AIStateSummon()
	{
		m_state = State.Summoning;
	}
	
	public override void Update( AIEnemy enemy )
	{
		base.Update(enemy);
	}
	
	public override void ApplyAttackResult ( AIEnemy enemy )
	{
		// The as-cast yields null for other enemy types, and the next line would then throw, so
		// only summoners may enter this state.
		AIEnemySummoner enemySummoner = enemy as AIEnemySummoner;
		// Each attack summons one unit until the summoner has summoned its amount.
		if (enemySummoner.CurrentlySummoned >= enemySummoner.SummonAmount)
		{
			return;
		}
		Vector3 spawnPos = enemySummoner.SpawnPosition.position;

		Transform summonedEnemy = PoolBoss.SpawnInPool(enemySummoner.SummonUnit.transform, spawnPos, Quaternion.identity);
		summonedEnemy.transform.LookAt(summonedEnemy.position + Vector3.left);

		GameManager.GetInstance().OnEnemySummoned(summonedEnemy.gameObject);
		enemySummoner.PlaySpawnEffect();
		enemySummoner.CurrentlySummoned++;
	}
}
