/*
 * Holds one castle tier in two forms, a solid model and a destructible one made of wall sections,
 * and keeps only the form the device supports. Castle calls Initialise once, then ApplyDamage for
 * each hit and SetDestrutionPhase as health falls; wall sections take damage only in the
 * destructible form.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using RENNOTIA.CombineMeshes;
using RENNOTIA.FeatureSupport;

public class CastleLevel : MonoBehaviour 
{
    /// <summary>
    /// Solid castle level for low end devices
    /// </summary>
    [SerializeField]
    private GameObject m_solid;

    /// <summary>
    /// Destructable castle level
    /// </summary>
    [SerializeField, Header("Structural Destruction")]
    private GameObject m_destructable;

    [SerializeField]
    private CastleWallSection[] m_wallSections;

    [SerializeField, Header("Impact effect")]
    private string m_impactSoundHit;

    [SerializeField]
    private string m_impactSoundMedium;

    [SerializeField]
    private string m_impactSoundDestroyed;

    [SerializeField]
    private GameObject m_impactEffectHit;

    [SerializeField]
    private GameObject[] m_destructionPhases;

	/// <summary>
	/// -1 means no destruction phase is shown; SetDestrutionPhase stores 1 to 4.
	/// </summary>
	private int m_currentPhase = -1;
    private bool m_destructionSupported = true;

    public void Initialise(float castleHealth)
    {
		m_currentPhase = -1;
        // Disable destruction phases
        for (int i = 0; i < m_destructionPhases.Length; i++)
            m_destructionPhases[i].SetActive(false);

        // Initialise the castle wall sections
        float wallHealth = castleHealth / m_wallSections.Length;
        // Each section gets an equal share: 300 castle health over 3 sections gives 100 per
        // section.
        for (int i = 0; i < m_wallSections.Length; i++)
            m_wallSections[i].Initilise(wallHealth);

        // Hide castle
        m_solid.SetActive(false);
        m_destructable.SetActive(false);

        // Check if device supports the structural destruction
        m_destructionSupported = FeatureSupport.IsFeatureSupported(FeatureType.FracturedDestruction);

        // The unused form is destroyed rather than hidden, so it cannot be switched back later.
        if (m_destructionSupported)
        {
            GameObject.Destroy(m_solid);
            m_destructable.SetActive(true);
        }
        else
        {
            GameObject.Destroy(m_destructable);
            m_solid.SetActive(true);
        }
    }

	/// <summary>
	/// Damages the first wall section whose box collider spans the hit's z; a hit outside every
	/// section's z range does nothing. Each section needs a BoxCollider for the cast to succeed.
	/// </summary>
	public void ApplyDamage(float damage, Vector3 damageLocation)
	{
        if (!m_destructionSupported)
            return;

		for( int i = 0; i < m_wallSections.Length; ++i)
		{
			BoxCollider collider = m_wallSections[i].GetComponent<Collider>() as BoxCollider;
			Bounds collisionBounds = collider.bounds;

			if( damageLocation.z >= collisionBounds.min.z && damageLocation.z <= collisionBounds.max.z )
			{
				m_wallSections[i].ApplyDamage( damage );
				break;
			}
		}
	}

    public string GetImpactSoundHit()
    {
        return m_impactSoundHit;
    }

    public string GetImpactSoundMedium()
    {
        return m_impactSoundMedium;
    }

    public string GetImpactSoundDestroyed()
    {
        return m_impactSoundDestroyed;
    }

    /// <summary>
    /// Phase n shows object n-1 and hides the earlier phase objects; for example, phase 3 hides
    /// indices 0 and 1 and shows index 2. Phase must be at least 1 and no more than the array
    /// length.
    /// </summary>
    public void SetDestrutionPhase(int phase)
    {
        if (phase >= 2)
            m_destructionPhases[0].SetActive(false);
        if (phase >= 3)
            m_destructionPhases[1].SetActive(false);
        if (phase >= 4)
            m_destructionPhases[2].SetActive(false);

        m_destructionPhases[phase - 1].SetActive(true);
		
		m_currentPhase = phase;
    }

	public int GetCurrentPhase()
	{
		return m_currentPhase;
	}

	public GameObject GetImpactEffectHit()
	{
		return m_impactEffectHit;
	}
}
