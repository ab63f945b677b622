/*
 * A pooled mine that goes off when a ground enemy touches it. It hides its model, plays an impact
 * effect and sound, damages each ground enemy whose collider bounds overlap the effect's collider,
 * and enables its despawn component. OnEnable restores the armed state each time the object is
 * enabled, so the same mine can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

using DarkTonic.MasterAudio;
using ThreeDefenders;

public class TrapMine : MonoBehaviour
{
    [SerializeField]
    private float m_damage = 0.0f;
    [SerializeField]
    private ParticleSystem m_impactEffect;
    [SerializeField]
    private GameObject m_model;
    [SerializeField]
    private SGDespawnWithTime m_despawn;
    [SerializeField]
    private AudioClip m_impactSound;

    private Collider m_cachedCollider = null;
    private Collider m_impactCollider = null;

    /// <summary>
    /// Re-arms on every enable: model shown, effect hidden, despawn off, trigger collider on. The
    /// impact collider is fetched from the effect object, which holds it.
    /// </summary>
    private void OnEnable()
    {
        m_model.SetActive(true);
        m_impactEffect.gameObject.SetActive(false);
        m_despawn.enabled = false;

        m_cachedCollider = GetComponent<Collider>();
        m_cachedCollider.enabled = true;
        m_impactCollider = m_impactEffect.GetComponent<Collider>();
    }

    private void OnDisable()
    {
        m_despawn.enabled = false;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Only objects tagged as enemy that carry an AIEnemy component and are not air units set
        // the mine off.
        if(collider.gameObject.tag == TAG.ENEMY)
        {
            AIEnemy aiEnemy = collider.gameObject.GetComponent<AIEnemy>();
            
            if (aiEnemy != null)
            {
                if(aiEnemy.UnitType != AIEnemy.EUnitType.Air)
                {
                    // Disable main collider and model
                    m_cachedCollider.enabled = false;
                    m_model.SetActive(false);

                    // Show impact effect
                    m_impactEffect.gameObject.SetActive(true);
                    // Stopping the effect and its children before playing restarts it from the
                    // beginning, even if it was left mid-play.
                    m_impactEffect.Stop(true);
                    m_impactEffect.Play(true);

                    // Set despawn time
                    m_despawn.enabled = true;

                    // Sound
                    MasterAudio.PlaySound(m_impactSound.name);

                    // Area damage: this checks every enemy from the game manager, not only the one
                    // that touched the mine. Ground units whose axis-aligned collider bounds
                    // overlap the impact collider's bounds are hit, and the triggering enemy only
                    // takes damage if it overlaps too.
                    List<GameObject> enemies = GameManager.GetInstance().GetEnemies();
                    for (int index = 0; index < enemies.Count; index++)
                    {
                        GameObject enemyObject = enemies[index];
                        // Null entries in the enemy list are skipped.
                        if (enemyObject == null)
                            continue;
                        AIEnemy enemyAI = enemyObject.GetComponent<AIEnemy>();

                        // Damage.
                        if (enemyAI.UnitType != AIEnemy.EUnitType.Air)
                        {
                            if (m_impactCollider.bounds.Intersects(enemyAI.CachedCollider.bounds))
                            {
                                enemyAI.ApplyDamage(m_damage, true);
                            }
                        }
                    }
                }
            }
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
