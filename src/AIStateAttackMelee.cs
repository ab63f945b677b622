/*
 * Melee attack: when the wind-up ends, it damages the castle by the enemy's Damage and passes the
 * enemy's local position.
 */
using UnityEngine;

public class AIStateAttackMelee : AIStateAttack 
{
	public AIStateAttackMelee()
	{
		m_state = State.Attacking;
	}
	
	public override void Update( AIEnemy enemy )
	{
		base.Update(enemy);
	}
	
	public override void ApplyAttackResult ( AIEnemy enemy )
	{
		GameManager.GetInstance().GetCastle().ApplyDamage(enemy.Damage, enemy.CachedTransform.localPosition);
	}
}
