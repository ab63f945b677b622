/*
 * Slows enemies by a percentage of their speed while they are inside its trigger. Once every
 * damage interval it also damages each enemy inside. Entering adds the enemy to a list and exiting
 * removes it; Update applies damage to the list and drops any enemy that died.
 */
using UnityEngine;
using System.Collections.Generic;

public class LavaDyke : MonoBehaviour
{
    [SerializeField]
    private float m_speedReductionPct = 0.0f;
    [SerializeField]
    private float m_damage = 0.0f;

    /// <summary>
    /// Time accumulated since the last damage tick.
    /// </summary>
    private float m_currentTime = 0.0f;
    [SerializeField]
    private float m_damageTime = 1.0f;
    private List<AIEnemy> m_enemies = new List<AIEnemy>();
    private List<AIEnemy> m_deadEnemies = new List<AIEnemy>();
    
    private void Update()
    {
        // Subtracting the interval instead of zeroing keeps the leftover time. With a 1 s
        // interval, reaching 1.02 s fires a tick and carries 0.02 s forward. Time only accumulates
        // on frames without a tick.
        if(m_currentTime >= m_damageTime)
        {
            for (int index = 0; index < m_enemies.Count; index++)
            {
                m_enemies[index].ApplyDamage(m_damage, true);
                // Dead enemies are gathered first and removed after the loop, since removing
                // inside the loop would shift indices and skip entries.
                if(m_enemies[index].IsDead)
                {
                    m_deadEnemies.Add(m_enemies[index]);
                }
            }

            for(int index = 0; index < m_deadEnemies.Count; index++)
            {
                m_enemies.Remove(m_deadEnemies[index]);
            }
            m_deadEnemies.Clear();

            m_currentTime -= m_damageTime;
        }
        else
        {
            m_currentTime += Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();
        if (enemy != null)
        {
            // Uses the base speed, which ReduceSpeed leaves alone. Example: 30% of speed 10 takes
            // away 3, and exit works out the same 3 to give back.
            float speedReductionVal = m_speedReductionPct * enemy.Speed / 100.0f;
            enemy.ReduceSpeed(speedReductionVal);
            m_enemies.Add(enemy);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();
        if (enemy != null)
        {
            float speedReductionVal = m_speedReductionPct * enemy.Speed / 100.0f;
            enemy.ReduceSpeed(-speedReductionVal);
            // Taking the enemy out of the list stops further damage ticks for it.
            m_enemies.Remove(enemy);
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

    public float Damage
    {
        get
        {
            return m_damage;
        }

        set
        {
            m_damage = value;
        }
    }
}
