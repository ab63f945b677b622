/*
 * Moves a projectile along its forward axis at a set speed whenever UpdateManual is called.
 * Trigger hits and becoming invisible are passed to the ProjectilesManager instance, which decides
 * what follows. The projectile also carries damage, an owner tag, a penetration flag and a list of
 * effects, and these are reset when the object is disabled and enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Projectile : MonoBehaviour 
{
	[SerializeField]
	private string						m_ownerTag;

	private bool 						m_activated;
	private bool						m_canPenetrate;

	private Transform					m_cachedTransform;
	private Rigidbody					m_rigidBody;
	private Renderer					m_projectileRenderer;
	private ProjectilesManager 			m_projectilesManager;

	[SerializeField]
	private float 						m_speed = 7.0f;

	[SerializeField]
	private float 						m_damage = 1.0f;

	[SerializeField]
	private bool 						m_autoPlay = true;

	private List<Effect>				m_effects = new List<Effect>();
	
	private void Awake()
	{
		// With auto-play the projectile moves as soon as it exists; otherwise it waits for
		// ActivateProjectile.
		m_activated = m_autoPlay;

		m_rigidBody = this.GetComponent<Rigidbody>();
		m_projectilesManager = ProjectilesManager.Instance;
		m_cachedTransform = this.GetComponent<Transform>();

		Renderer renderer = this.GetComponent<Renderer>();
		// Falls back to the first renderer among its children when the object has none of its own.
		m_projectileRenderer = renderer ? renderer : this.transform.GetComponentInChildren<Renderer>();
	}

	private void OnEnable()
	{
		m_canPenetrate = false;
	}

	private void OnDisable()
	{
		// Projectiles without auto-play go back to inactive when disabled, so each re-enable needs
		// ActivateProjectile again; effects are cleared every time.
		if (!m_autoPlay)
		{
			m_activated = false;
		}

		m_effects.Clear();
	}

	public float Damage { get { return m_damage; } set { m_damage = value; } }
	public string OwnerTag { get { return m_ownerTag; } set { m_ownerTag = value; } }
	public bool CanPenetrate { get { return m_canPenetrate; } set { m_canPenetrate = value; } }
	public bool IsActivated { get { return m_activated; } }
	public Transform CachedTransform { get { return m_cachedTransform; } }
	public List<Effect> Effects { get { return m_effects; } }

	void OnTriggerEnter(Collider collider)
	{		
		m_projectilesManager.OnCollisionHappened(this, collider);
	}

	void OnBecameInvisible()
	{
		m_projectilesManager.OnProjectileBecameInvisible(this);
	}

	public void UpdateManual()
	{
		if (!m_activated)
		{
			return;
		}

		// Velocity is set again on each call, so speed stays constant and follows the current
		// facing.
		m_rigidBody.velocity = transform.forward * m_speed;
	}

	public void ActivateProjectile()
	{
		m_activated = true;
	}

	public void DeactivateProjectile()
	{
		m_activated = false;
	}

	public void AddEffect(Effect effect)
	{
		m_effects.Add(effect);
	}

	public bool ContainsEffect(Effect effect)
	{
		for (int i = 0; i < m_effects.Count; ++i)
		{
			// Matches by effect type, not by instance, so any effect of the same type counts as
			// contained.
			if (m_effects[i].GetEffectType() == effect.GetEffectType())
			{
				return true;
			}
		}

		return false;
	}

	public int GetEffectsCount()
	{
		if (m_effects != null)
		{
			return m_effects.Count;
		}

		return 0;
	}
}
