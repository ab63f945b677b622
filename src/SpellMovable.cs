/*
 * A spell that flies in a straight line and damages every enemy whose trigger it enters, with no
 * time window. When enabled it turns to face m_direction, and each frame its velocity is set to
 * its local forward direction times m_speed. A hit applies damage and attaches the spell's effect
 * to the enemy.
 */
using UnityEngine;

public class SpellMovable : Spell
{
	[SerializeField]
	private Vector3 m_direction;

	protected Rigidbody m_cachedRigidbody;
	protected Transform m_cachedTransform;

	[SerializeField]
	protected float m_speed = 3;
	
	//------------
	// MONOBEHAVIOUR
	//------------
	
	// --------------------------------------------
	// Awake
	// --------------------------------------------
	private void Awake ()
	{
		// Awake runs before the first OnEnable, so OnEnable and Update can rely on these
		// references.
		m_cachedRigidbody = gameObject.GetComponent<Rigidbody>();
		m_cachedTransform = gameObject.GetComponent<Transform>();
	}

	// --------------------------------------------
	// OnEnable
	// --------------------------------------------
	private void OnEnable ()
	{
		// m_direction is used as a world-space direction from the current position; its length has
		// no effect on the turn.
		m_cachedTransform.LookAt(m_cachedTransform.position + m_direction);
	}

	// --------------------------------------------
	// Update
	// --------------------------------------------
	private void Update ()
	{
		// The velocity is relative to the spell's facing. After the turn in OnEnable, it moves
		// along m_direction at m_speed, which defaults to 3 units per second.
		m_cachedRigidbody.velocity = m_cachedTransform.TransformDirection(Vector3.forward * m_speed);
		m_cachedTransform.LookAt(m_cachedTransform.position + m_cachedRigidbody.velocity);
	}

	// --------------------------------------------
	// OnTriggerEnter
	// --------------------------------------------
	private void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.tag == ThreeDefenders.TAG.ENEMY)
		{
			AIEnemy enemy;
			
			enemy = collider.GetComponent<AIEnemy>();

			enemy.ApplyDamage(m_damage, true);
			
			if (m_effect != null)
			{
				GameObject effect;
				
				// As in SpellAD, the effect spawns at the enemy's world position.
				effect = PoolBoss.SpawnInPool(m_effect.transform, enemy.CachedTransform.position, Quaternion.identity).gameObject;
				// The spawn already placed the effect at the enemy's position, so parenting alone
				// is enough for it to follow the enemy.
				effect.transform.parent = enemy.CachedTransform;
				
				Effect spellEffect;
				
				spellEffect = effect.GetComponent<Effect>();
				spellEffect.Enemy = enemy;
			}
		}
	}
}
