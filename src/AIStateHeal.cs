/*
 * Healing reuses the attack phases: the effect step heals the healer's target by applying negative
 * damage and attaches one healing effect to it. After each phase step, the enemy falls back to
 * idle with its attack phase reset if the target is missing or has no health left.
 */
using UnityEngine;

public class AIStateHeal : AIStateAttack 
{
	public AIStateHeal()
	{
		m_state = State.Healing;	
	}
	
	public override void Update( AIEnemy enemy )
	{
		base.Update(enemy);
		// The cast requires the enemy to be an AIEnemyHealer.
		AIEnemyHealer AIHealer = (AIEnemyHealer)enemy;
		AIEnemy healTarget = AIHealer.TargetToHeal;

		if(healTarget != null)
		{
			if(AIHealer.TargetToHeal.CurrentHealth <= 0)
			{
				enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
				enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
			}
		}
		else
		{
			enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
			enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
		}
	}

	public override void ApplyAttackResult ( AIEnemy enemy )
	{
		AIEnemyHealer AIHealer = (AIEnemyHealer)enemy;
		AIEnemy healTarget = AIHealer.TargetToHeal;

		if(healTarget != null && !healTarget.IsDead)
		{
			// Negative damage heals: with Damage 5, the target receives -5.
			healTarget.ApplyDamage(-AIHealer.Damage, true);
			GameObject healFX = AIHealer.GetHealingFX();
			
			if(healFX != null)
			{
				bool instantiateNewFX = true;
				
				// If the target already has a child whose name contains the effect's name, that
				// child is reactivated instead of spawning another, so repeated heals don't stack
				// copies.
				for(int i=0; i<healTarget.CachedTransform.childCount; i++)
				{
					Transform child = healTarget.CachedTransform.GetChild(i);
					if(child.name.Contains(healFX.name))
					{
						if(!child.gameObject.activeInHierarchy)
							child.gameObject.SetActive(true);

						instantiateNewFX = false;
						break;
					}
				}
				
				if(instantiateNewFX)
				{
					Transform healFXInstance = PoolBoss.SpawnInPool(healFX.transform, healTarget.CachedTransform.position, new Quaternion());
					// Parenting to the target makes the effect follow it.
					healFXInstance.parent = healTarget.CachedTransform;
					healFXInstance.gameObject.SetActive(true);
				}
			}
		}
	}
}
