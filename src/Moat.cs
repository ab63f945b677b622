using UnityEngine;

/// <summary>
/// Slows enemies while they are inside the trigger and restores the speed when they leave; it does
/// no damage.
/// </summary>
public class Moat : MonoBehaviour
{
    [SerializeField]
    private float m_speedReductionPct = 0.0f;

    private void OnTriggerEnter(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();
        if (enemy != null)
        {
            // The percentage applies to current speed, for example 50% of 4 takes away 2. The exit
            // amount is worked out again from the speed at exit.
            float speedReductionVal = m_speedReductionPct * enemy.Speed / 100.0f;
            enemy.ReduceSpeed(speedReductionVal);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();
        if (enemy != null)
        {
            float speedReductionVal = m_speedReductionPct * enemy.Speed / 100.0f;
            enemy.ReduceSpeed(-speedReductionVal);
        }
    }

    public float SpeedReductionPct
    {
        get
        {
            return m_speedReductionPct;
        }

        set
        {
            m_speedReductionPct = value;
        }
    }
}
