/*
 * Damages enemies that enter its trigger, but only during a short window after it is enabled.
 * Update counts time until it passes m_damageTime and then closes the window; enabling or
 * disabling the object reopens it through Reset. A hit applies damage, attaches the spell's effect
 * to the enemy and pushes back a boss that survives.
 */
using UnityEngine;

public class SpellAD : Spell
{
	private float m_damageTimeState;
	private float m_damageTime = 0.1f;
	private bool m_applyDamage = true;
	
	//------------
	// MONOBEHAVIOUR
	//------------
	
	// --------------------------------------------
	// OnEnable
	// --------------------------------------------
	private void OnEnable ()
	{
		Reset();
	}

	// --------------------------------------------
	// OnDisable
	// --------------------------------------------
	private void OnDisable ()
	{
		Reset();
	}

	// --------------------------------------------
	// Update
	// --------------------------------------------
	private void Update ()
	{
		if (m_applyDamage)
		{
			// The test runs before the time is added and is strict, so the window closes on the
			// first Update after more than 0.1 s has built up.
			if (m_damageTimeState > m_damageTime)
			{
				m_damageTimeState = 0;
				m_applyDamage = false;
			}
			else
				m_damageTimeState += Time.deltaTime;
		}
	}

	// --------------------------------------------
	// OnTriggerEnter
	// --------------------------------------------
	private void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.tag == ThreeDefenders.TAG.ENEMY)
		{
			// Enemies that enter after the window has closed take no damage and get no effect.
			if (!m_applyDamage)
				return;
			
			AIEnemy enemy;
			
			enemy = collider.GetComponent<AIEnemy>();

			enemy.ApplyDamage(m_damage, true);
			
			if (m_effect != null)
			{
				GameObject effect;
				
				effect = PoolBoss.SpawnInPool(m_effect.transform, enemy.CachedTransform.position, Quaternion.identity).gameObject;
				// Parenting makes the effect follow the enemy; position is set after parenting,
				// at the enemy's world position.
				effect.transform.parent = enemy.CachedTransform;
				effect.transform.position = enemy.CachedTransform.position;
				
				Effect spellEffect;
				
				spellEffect = effect.GetComponent<Effect>();
				spellEffect.Enemy = enemy;
			}

            // This is checked after the damage is applied, so a boss killed by this hit is not
            // pushed back.
            if (!enemy.IsDead && enemy.CurrentHealth > 0 && enemy.IsBoss())
            {
                EffectPushBack.ApplyEffect(enemy, 3f);
            }
		}
	}

	// --------------------------------------------
	// Reset
	// --------------------------------------------
	private void Reset ()
	{
		m_damageTimeState = 0.0f;
		m_applyDamage = true;
	}
}
