/*
 * Waits out an initial delay, then repeatedly chooses an enemy, turns its pivot toward it and
 * fires every Cooldown seconds. One timer covers both the delay and the cooldown. The target is
 * cleared after each shot, so every shot picks again.
 */
#define DEBUG_MODE 

using UnityEngine;
using RENNOTIA.Debugging;

public class AITowerBallista : MonoBehaviour 
{
    public string Owner;
	public float Cooldown = 3f;
	public float Damage = 1f;
	[SerializeField] private float m_attackDistance = 20f;
	[SerializeField] private float m_initialDelay;

	[SerializeField] private Transform m_muzzle;
	[SerializeField] private GameObject m_projectile;
	[SerializeField] private Animation m_shootAnim;

	[SerializeField] private Transform m_rotationPivot;
	[SerializeField] private float m_rotationSpeed;

	[SerializeField] private Transform m_objectToProtect;
	[SerializeField] private GameObject m_hitPlane;

	[SerializeField] private AudioClip m_soundEffect;
	[SerializeField] private GameObject m_effect;

	/// <summary>
	/// Shared timer: it first counts the initial delay, then the time between shots.
	/// </summary>
	private float m_time;
	private AIEnemy m_targetToKill;
	private Vector3 m_currentDirection;
	private bool m_isInitialised = false;

	void OnEnable()
	{
		m_time = 0;
		m_isInitialised = false;
	}

	void Update () 
	{
		if(!m_isInitialised)
		{
			if(m_time >= m_initialDelay)
			{
				m_isInitialised = true;
				// Subtracting keeps the overshoot: with a delay of 1 and m_time at 1.02, the
				// cooldown starts at 0.02.
				m_time -= m_initialDelay;
			}
			else
			{
				m_time += Time.deltaTime;
			}
		}
		else
		{
			if(m_targetToKill == null || m_targetToKill.IsDead)
			{
				m_targetToKill = FindTarget();
			}

			if( m_targetToKill != null && !m_targetToKill.IsDead)
			{
				RotateTowardsTarget(m_targetToKill);
			}
			
			// Once the cooldown is reached the timer stops growing and waits for a live target, so
			// the tower fires as soon as one appears.
			if(m_time >= Cooldown)
			{
				if( m_targetToKill != null && !m_targetToKill.IsDead )
				{
					Shoot(m_targetToKill);
					m_time -= Cooldown;
					m_targetToKill = null;
				}
			}
			else
			{
				m_time += Time.deltaTime;
			}
		}
	}

	private void Shoot(AIEnemy enemy)
	{
		if(enemy == null) return;

		Vector3 shootPos = m_muzzle.position;
		// Aims at the world-space center of the enemy's capsule; the collider must be a
		// CapsuleCollider or the cast throws.
		Vector3 targetPos = enemy.CachedTransform.TransformPoint(((CapsuleCollider)enemy.CachedCollider).center);
		Vector3 shootDir = targetPos - shootPos;
		shootDir.Normalize();

		Transform projectileInstance = ProjectilesManager.Instance.CreateProjectile(m_projectile);
		projectileInstance.position = shootPos;
		projectileInstance.transform.LookAt(shootPos + shootDir);
		Projectile projectileComponent = projectileInstance.GetComponent<Projectile>();
		
		if(projectileComponent != null)
		{
			projectileComponent.Damage = Damage;
			projectileComponent.OwnerTag = Owner;
			if(m_effect != null)
			{
				projectileComponent.AddEffect(m_effect.GetComponent<Effect>());
			}
			projectileComponent.ActivateProjectile();
		}

		m_shootAnim.Play();

		DarkTonic.MasterAudio.MasterAudio.PlaySound(m_soundEffect.name);
	}

	private void RotateTowardsTarget(AIEnemy target)
	{
		Vector3 targetPosition = target.CachedTransform.position - m_rotationPivot.position;
		float step = m_rotationSpeed * Time.deltaTime;
		Vector3 newDir = Vector3.RotateTowards(m_rotationPivot.forward, targetPosition, step, 0);
		
		if(RENNOTIA.Debugging.Debug.IsDebugBuild())
		{
			UnityEngine.Debug.DrawRay(m_rotationPivot.position, newDir, Color.green);
		}
		
		// Skips re-orienting when the direction differs from the last one applied by less than
		// 0.01.
		if(Vector3.Distance(m_currentDirection, newDir) < 0.01f) return;
		
		// Zeroing y keeps the pivot turning only about the vertical axis.
		newDir.y = 0;
		m_rotationPivot.LookAt(m_rotationPivot.position + newDir);
		m_currentDirection = newDir;
	}

	private AIEnemy FindTarget()
	{
		AIEnemy target = null;
		var enemiesInScene = GameManager.GetInstance().GetEnemies();
		var enemiesToProtectInScene = new System.Collections.Generic.List<AIEnemy>();
		float bestDistance = float.MaxValue;
		for(int i=0; i<enemiesInScene.Count; ++i)
		{
			AIEnemy enemy = enemiesInScene[i].GetComponent<AIEnemy>();
			if(enemy.IsDead) continue;
			Vector3 enemyPos = enemiesInScene[i].transform.position;
			// Distance is measured along x only, from the protected object rather than the tower.
			float aux = Mathf.Abs(enemyPos.x - m_objectToProtect.transform.position.x);
			if(aux < bestDistance && aux < m_attackDistance)
			{
				bestDistance = aux;
				target = enemy;
			}
			
			// Enemies within 4 units in x of the protected object are collected even beyond
			// m_attackDistance.
			if(aux <= 4)
			{
				enemiesToProtectInScene.Add(enemy);
			}
		}
		
		// Any such close enemy overrides the first pick; the one nearest the tower in 3D distance
		// wins.
		bestDistance = float.MaxValue;
		for(int i=0; i<enemiesToProtectInScene.Count; ++i)
		{
			float aux = Vector3.Distance(enemiesToProtectInScene[i].CachedTransform.position, this.transform.position);
			if(aux < bestDistance)
			{
				bestDistance = aux;
				target = enemiesToProtectInScene[i];
			}
		}

		return target;
	}
}
