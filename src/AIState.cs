/*
 * Base class for enemy states. Subclasses set m_state in their constructors, and each hook
 * receives the enemy because one state instance serves many enemies.
 */
using UnityEngine;

public abstract class AIState
{
	public enum State
	{
		None,
		Idle,
		Moving,
		Attacking,
		Dying,
		Healing,
		Stuned,
		Summoning,

		Count,
	};

	protected State m_state;
	
	public virtual void Enter( AIEnemy enemy )
	{
	}

	public virtual void Update( AIEnemy enemy )
	{
	}

	public virtual void Exit(AIEnemy enemy)
	{
	}

	public State GetState()
	{
		return m_state;
	}
}
