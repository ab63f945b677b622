/*
 * While stunned it does nothing, except switch to dying once health reaches zero.
 */
using UnityEngine;

public class AIStateStuned : AIState 
{
	public AIStateStuned()
	{
		m_state = State.Stuned;
	}
	
	public override void Update( AIEnemy enemy )
	{
		if(enemy.CurrentHealth <= 0)
		{
			enemy.SetState(AIStatesContainer.GetInstance().StateDie);
		}
	}
}
