using UnityEngine;
using ThreeDefenders;

/// <summary>
/// Base of every enemy: health, damage, speed, rewards and a state machine over the shared states
/// of AIStatesContainer. Enemies are pooled, so OnEnable puts a unit back to its starting values.
/// </summary>
public class AIEnemy : MonoBehaviour
{
	public enum ATTACK_STATE
	{
		IDLE,
		ATTACK_IN,
		ATTACK_OUT,
	}

	public enum EUnitType
	{
		Ground,
		Air,
	}

	[SerializeField] private float m_health = 10.0f;
	[SerializeField] private float m_damage = 1.0f;
	[SerializeField] private float m_speed = 1.0f;
	[SerializeField] protected float m_attackDistance = 2.0f;
	/// <summary>
	/// Seconds from the start of one attack until the unit is ready for the next.
	/// </summary>
	[SerializeField] private float m_attackCooldown = 2.0f;
	[SerializeField] private int m_currencyReward = 5;
	[SerializeField] private int m_expReward = 20;
	[SerializeField] private EUnitType m_unitType = EUnitType.Ground;
	[SerializeField] private bool m_isBoss;

	protected AIState m_currentState;
	protected bool m_readyToAttack;
	protected Transform m_targetTransform;
	protected float m_currentHealth;

	private AIState m_previousState;
	private float m_currentSpeed;
	private float m_attackTime;
	private bool m_isDead;
	private bool m_displayHealthBar;
	private ATTACK_STATE m_attackState;

	private Transform m_cachedTransform;
	private Collider m_cachedCollider;
	private AIAnimationController m_animationController;

	/// <summary>
	/// Players aim at the capsule's centre and the ballista casts to CapsuleCollider, so a unit
	/// without a collider gets one; every enemy is tagged Enemy.
	/// </summary>
	protected virtual void Awake()
	{
		m_cachedTransform = transform;
		gameObject.tag = TAG.ENEMY;

		m_cachedCollider = GetComponent<Collider>();
		if (m_cachedCollider == null)
		{
			m_cachedCollider = gameObject.AddComponent<CapsuleCollider>();
		}

		m_animationController = GetComponentInChildren<AIAnimationController>();
		if (m_animationController == null)
		{
			m_animationController = gameObject.AddComponent<AIAnimationController>();
		}
	}

	protected virtual void OnEnable()
	{
		m_currentHealth = m_health;
		m_currentSpeed = m_speed;
		m_attackTime = 0.0f;
		m_readyToAttack = false;
		m_isDead = false;
		m_displayHealthBar = false;
		m_attackState = ATTACK_STATE.IDLE;
		m_previousState = null;
		m_currentState = AIStatesContainer.GetInstance().StateMove;

		// Units march on the castle of the level being played.
		GameManager game = GameManager.GetInstance();
		if (game != null && game.GetCastle() != null)
		{
			m_targetTransform = game.GetCastle().transform;
		}
	}

	/// <summary>
	/// Starts dying once health is gone, counts the attack cooldown and runs the current state.
	/// Subclasses choose the next state after this.
	/// </summary>
	protected virtual void Update()
	{
		AIState dieState = AIStatesContainer.GetInstance().StateDie;
		if (m_currentHealth <= 0 && m_currentState != dieState)
		{
			SetState(dieState);
		}
		else if (!m_readyToAttack)
		{
			m_attackTime += Time.deltaTime;
			if (m_attackTime >= m_attackCooldown)
			{
				m_readyToAttack = true;
			}
		}

		if (m_currentState != null)
		{
			m_currentState.Update(this);
		}
	}

	/// <summary>
	/// Remembers the state left, for GoToPreviousState. A dying unit never leaves the die state.
	/// </summary>
	public void SetState(AIState state)
	{
		if (state == m_currentState || m_currentState == AIStatesContainer.GetInstance().StateDie)
		{
			return;
		}

		if (m_currentState != null)
		{
			m_currentState.Exit(this);
		}

		m_previousState = m_currentState;
		m_currentState = state;
		m_currentState.Enter(this);
	}

	public void GoToPreviousState()
	{
		SetState(m_previousState != null ? m_previousState : AIStatesContainer.GetInstance().StateIdle);
	}

	/// <summary>
	/// Starts a new attack: the cooldown counts again from now. Subclasses then pick their attack
	/// state.
	/// </summary>
	public virtual void GoToAttackState()
	{
		m_readyToAttack = false;
		m_attackTime = 0.0f;
		m_attackState = ATTACK_STATE.IDLE;
	}

	/// <summary>
	/// Negative damage heals, up to full health. A dead unit takes nothing. showHealthBar asks the
	/// health bar to appear.
	/// </summary>
	public void ApplyDamage(float damage, bool showHealthBar)
	{
		if (m_currentHealth <= 0)
		{
			return;
		}

		m_currentHealth -= damage;
		if (m_currentHealth > m_health)
		{
			m_currentHealth = m_health;
		}
		else if (m_currentHealth < 0)
		{
			m_currentHealth = 0;
		}

		if (showHealthBar)
		{
			m_displayHealthBar = true;
		}
	}

	/// <summary>
	/// A negative amount gives speed back.
	/// </summary>
	public void ReduceSpeed(float amount)
	{
		m_currentSpeed -= amount;
	}

	/// <summary>
	/// Called by the die state just before the unit goes back to the pool; reports the kill.
	/// </summary>
	public void OnDeath()
	{
		GameManager game = GameManager.GetInstance();
		if (game != null)
		{
			game.OnEnemyKilled(this);
		}
	}

	public bool IsBoss()
	{
		return m_isBoss;
	}

	public AIAnimationController AnimationController { get { return m_animationController; } }
	public ATTACK_STATE AttackState { get { return m_attackState; } set { m_attackState = value; } }
	public bool IsDead { get { return m_isDead; } set { m_isDead = value; } }
	public bool DisplayHealthBar { get { return m_displayHealthBar; } set { m_displayHealthBar = value; } }
	public Transform CachedTransform { get { return m_cachedTransform; } }
	public Collider CachedCollider { get { return m_cachedCollider; } }
	public float Health { get { return m_health; } }
	public float CurrentHealth { get { return m_currentHealth; } }
	public float Damage { get { return m_damage; } }
	public float Speed { get { return m_speed; } }
	public float CurrentSpeed { get { return m_currentSpeed > 0 ? m_currentSpeed : 0; } }
	public int CurrencyReward { get { return m_currencyReward; } }
	public int ExpReward { get { return m_expReward; } }
	public EUnitType UnitType { get { return m_unitType; } }
}
