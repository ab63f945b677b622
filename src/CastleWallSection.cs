using RENNOTIA.FeatureSupport;
using RENNOTIA.FracturedDestruction;
using UnityEngine;

/// <summary>
/// Castle wall section.
/// </summary>
public class CastleWallSection : MonoBehaviour
{
    /// <summary>
    /// Destructible wall section chunks
    /// </summary>
    [SerializeField]
    private FracturedChunk[] m_chunks;

    /// <summary>
    /// Wall max health
    /// </summary>
    private float m_wallMaxHealth;

    /// <summary>
    /// Wall current health
    /// </summary>
    private float m_wallCurrentHealth;

    /// <summary>
    /// Chunk wall health
    /// </summary>
    private float m_chunkHealth;

    /// <summary>
    /// Indicate current destroying step
    /// </summary>
    private int m_currentStep;

    public float radius = 50.0f;
    public float force = 10.0f;

	/// <summary>
	/// Initialise the castle wall section.
	/// </summary>
	/// <param name="wallHealthPoints">Wall health points.</param>
	public void Initilise(float wallHealthPoints)
    {
        // Set wall point max and current health
        m_wallMaxHealth = wallHealthPoints;
        // Chunk health is the max health split evenly across the chunks.
        m_wallCurrentHealth = m_wallMaxHealth;

        // Set chunk health points
        m_chunkHealth = m_wallMaxHealth / m_chunks.Length;

        // Reset current step
        m_currentStep = 1;
    }
	
	/// <summary>
	/// Appies the damage.
	/// </summary>
	/// <param name="damage">Damage.</param>
	public void ApplyDamage(float damage)
	{
        // Damage stops counting once m_currentStep reaches the chunk count.
        if (m_currentStep >= m_chunks.Length)
            return;

		// A chunk cracks each time health drops below the next threshold, e.g. 100 health and 4
		// chunks give 75, 50 and 25. Only one chunk cracks per hit, and health is clamped after
		// the check, so a hit to zero still cracks.
		m_wallCurrentHealth -= damage;

        // Check current step
        if (m_wallCurrentHealth < m_wallMaxHealth - m_currentStep * m_chunkHealth ||
            m_wallCurrentHealth <= 0)
        {
            // Crack the wall section
            m_chunks[m_currentStep - 1].Impact(m_chunks[m_currentStep - 1].transform.position, force, radius);
            m_currentStep++;
        }

        // Clamp current health
        if (m_wallCurrentHealth <= 0)
            m_wallCurrentHealth = 0;
	}
}
