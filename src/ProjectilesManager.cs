using UnityEngine;
using System.Collections.Generic;
using ThreeDefenders;

/// <summary>
/// Spawns projectiles from the pool, moves the active ones each frame and settles their hits: a
/// projectile damages only the other side (enemies for the player's side, the castle for enemies).
/// </summary>
public class ProjectilesManager : MonoBehaviour
{
	private static ProjectilesManager s_instance;

	private List<Projectile> m_projectiles = new List<Projectile>();

	public static ProjectilesManager Instance
	{
		get { return s_instance; }
	}

	private void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// The caller places, aims and arms the projectile. A prefab lacking the body or trigger that
	/// flight and hits need gets them before the first instance is made.
	/// </summary>
	public Transform CreateProjectile(GameObject prefab)
	{
		if (prefab.GetComponent<Rigidbody>() == null)
		{
			prefab.AddComponent<Rigidbody>();
		}
		Collider collider = prefab.GetComponent<Collider>();
		if (collider == null)
		{
			collider = prefab.AddComponent<SphereCollider>();
		}
		collider.isTrigger = true;

		Transform instance = PoolBoss.SpawnInPool(prefab.transform, prefab.transform.position, prefab.transform.rotation);
		Projectile projectile = instance.GetComponent<Projectile>();
		if (projectile != null && !m_projectiles.Contains(projectile))
		{
			m_projectiles.Add(projectile);
		}

		return instance;
	}

	private void Update()
	{
		for (int i = m_projectiles.Count - 1; i >= 0; --i)
		{
			Projectile projectile = m_projectiles[i];
			// Projectiles despawned elsewhere (the game border) leave the list here.
			if (projectile == null || !projectile.gameObject.activeInHierarchy)
			{
				m_projectiles.RemoveAt(i);
				continue;
			}

			projectile.UpdateManual();
		}
	}

	public void OnCollisionHappened(Projectile projectile, Collider other)
	{
		if (!projectile.gameObject.activeInHierarchy)
		{
			return;
		}

		bool enemyOwned = projectile.OwnerTag == TAG.ENEMY;
		string tag = other.tag;

		if (!enemyOwned && tag == TAG.ENEMY)
		{
			AIEnemy enemy = other.GetComponent<AIEnemy>();
			// Dying units let arrows pass.
			if (enemy == null || enemy.IsDead || enemy.CurrentHealth <= 0)
			{
				return;
			}

			enemy.ApplyDamage(projectile.Damage, true);

			if (enemy.CurrentHealth > 0)
			{
				List<Effect> effects = projectile.Effects;
				for (int i = 0; i < effects.Count; ++i)
				{
					Transform effect = PoolBoss.SpawnInPool(effects[i].transform, enemy.CachedTransform.position, Quaternion.identity);
					effect.parent = enemy.CachedTransform;
					effect.GetComponent<Effect>().Enemy = enemy;
				}
			}

			if (projectile.CanPenetrate)
			{
				return;
			}
		}
		else if (enemyOwned && (tag == TAG.CASTLE || tag == TAG.PLAYER))
		{
			GameManager game = GameManager.GetInstance();
			if (game != null)
			{
				game.GetCastle().ApplyDamage(projectile.Damage, projectile.transform.position);
			}
		}
		else
		{
			return;
		}

		Despawn(projectile);
	}

	public void OnProjectileBecameInvisible(Projectile projectile)
	{
		Despawn(projectile);
	}

	/// <summary>
	/// Clears the field when a level ends.
	/// </summary>
	public void DespawnAll()
	{
		for (int i = m_projectiles.Count - 1; i >= 0; --i)
		{
			if (m_projectiles[i] != null)
			{
				Despawn(m_projectiles[i]);
			}
		}
		m_projectiles.Clear();
	}

	private void Despawn(Projectile projectile)
	{
		m_projectiles.Remove(projectile);
		if (projectile.gameObject.activeInHierarchy)
		{
			PoolBoss.Despawn(projectile.transform);
		}
	}
}
