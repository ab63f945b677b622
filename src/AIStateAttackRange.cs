/*
 * Ranged attack: when the wind-up ends, it spawns a projectile at the enemy's origin point and
 * activates it with the enemy's damage and tag.
 */
using UnityEngine;

public class AIStateAttackRange : AIStateAttack 
{
	public AIStateAttackRange()
	{
		m_state = State.Attacking;
	}

	public override void Update( AIEnemy enemy )
	{
		base.Update(enemy);
	}

	public override void ApplyAttackResult ( AIEnemy enemy )
	{
		// The cast requires the enemy to be an AIEnemyRange; any other type throws
		// InvalidCastException.
		AIEnemyRange enemyRange = (AIEnemyRange)enemy;
		Vector3 shootPos = enemyRange.ProjectileOrigin.transform.position;

		Transform projectileInstance = ProjectilesManager.Instance.CreateProjectile(enemyRange.ProjectilePrefab);
		projectileInstance.position = shootPos;
		// Aims along world -x, the same direction AIStateMove walks enemies.
		projectileInstance.LookAt(shootPos + Vector3.left);

		Projectile projectileComponent = projectileInstance.GetComponent<Projectile>();

		if(projectileComponent != null)
		{
			projectileComponent.Damage = enemy.Damage;
			projectileComponent.OwnerTag = enemy.tag;
			projectileComponent.ActivateProjectile();
		}
	}
}
