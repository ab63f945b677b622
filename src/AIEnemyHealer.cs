using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy that walks like the others but, whenever its cooldown allows, heals the nearest wounded
/// ally within reach by its Damage value instead of attacking.
/// </summary>
public class AIEnemyHealer : AIEnemy
{
	[SerializeField] private float m_healDistance = 10.0f;
	[SerializeField] private GameObject m_healingFX;

	private AIEnemy m_targetToHeal;

	protected override void OnEnable()
	{
		base.OnEnable();
		m_targetToHeal = null;
	}

	protected override void Update()
	{
		base.Update();
		if (m_currentHealth <= 0) return;

		AIState.State state = m_currentState != null ? m_currentState.GetState() : AIState.State.None;
		if (state == AIState.State.Stuned)
		{
			m_readyToAttack = false;
			return;
		}

		// A heal in progress keeps its target until the heal state ends it.
		if (state == AIState.State.Healing)
		{
			return;
		}

		m_targetToHeal = FindTargetToHeal();

		Vector3 targetPos = m_targetTransform.position;
		targetPos.z = transform.position.z;

		if (m_readyToAttack && m_targetToHeal != null)
		{
			GoToAttackState();
		}
		else if (Vector3.Distance(targetPos, transform.position) > m_attackDistance)
		{
			m_currentState = AIStatesContainer.GetInstance().StateMove;
		}
		else
		{
			m_currentState = AIStatesContainer.GetInstance().StateIdle;
		}
	}

	public override void GoToAttackState()
	{
		base.GoToAttackState();
		m_currentState = AIStatesContainer.GetInstance().StateHeal;
	}

	/// <summary>
	/// The nearest living ally, other than itself, that has lost health and stands within reach.
	/// </summary>
	private AIEnemy FindTargetToHeal()
	{
		GameManager game = GameManager.GetInstance();
		if (game == null) return null;

		AIEnemy target = null;
		float bestDistance = m_healDistance;
		List<GameObject> enemies = game.GetEnemies();
		for (int i = 0; i < enemies.Count; ++i)
		{
			if (enemies[i] == null || enemies[i] == gameObject) continue;

			AIEnemy enemy = enemies[i].GetComponent<AIEnemy>();
			if (enemy == null || enemy.IsDead || enemy.CurrentHealth <= 0 || enemy.CurrentHealth >= enemy.Health) continue;

			float distance = Vector3.Distance(enemy.CachedTransform.position, transform.position);
			if (distance <= bestDistance)
			{
				bestDistance = distance;
				target = enemy;
			}
		}

		return target;
	}

	public AIEnemy TargetToHeal
	{
		get { return m_targetToHeal; }
	}

	public GameObject GetHealingFX()
	{
		return m_healingFX;
	}
}
