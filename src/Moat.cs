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
            // The percentage applies to the base speed, which ReduceSpeed leaves alone, for example
            // 50% of 4 takes away 2, and exit gives the same 2 back.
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
