/*
 * Sets up the player's castle from owned skills and passes incoming hits to it. Initialise turns
 * every optional part off, then re-enables the lava dyke or moat, one castle level chosen by the
 * highest wall skill and, at the top level only, the ballistas. Optimise then destroys what stayed
 * inactive and combines the remaining meshes. ApplyDamage sends each hit to the player, who may
 * block it; an unblocked hit spawns an impact effect, damages the active level, plays a sound
 * chosen by staged health thresholds and advances the level's destruction phase.
 */
using ThreeDefenders;
using UnityEngine;
using RENNOTIA.CombineMeshes;
using RENNOTIA.FeatureSupport;
using DarkTonic.MasterAudio;

public class Castle:MonoBehaviour
{
    [SerializeField]
    private CastleLevel[] m_castleLevels;
    [SerializeField]
    private GameObject m_moatBase;
    [SerializeField]
    private GameObject m_moat;
	[SerializeField]
	private GameObject m_lavaDyke;
	[SerializeField]
	private Player m_player;
    [SerializeField]
    private AITowerBallista m_ballista1;
    [SerializeField]
    private AITowerBallista m_ballista2;
	[SerializeField]
	private Transform m_damageLocation;
	[SerializeField]
	private GameObject m_deflectionEffectPrefab;
	[SerializeField]
	private CameraShake m_cameraShake;

	/// <summary>
	/// Assigned by Initialise to the one level left active; Optimise destroys every level that is
	/// not this one.
	/// </summary>
	private CastleLevel m_currentCastleLevel;
	
	/// <summary>
	/// Counts health stages whose medium or destroyed sound has already played, from 0 up to 4;
	/// Initialise resets it.
	/// </summary>
	private int m_soundIndex;

    public void Initialise()
    {
        GameDataPlayer gameDataPlayer = GameData.GetInstance().GetPlayerData();

		m_moat.SetActive( false );
		m_moatBase.SetActive( false );
		m_lavaDyke.SetActive( false );
		m_ballista1.gameObject.SetActive( false );
		m_ballista2.gameObject.SetActive( false );
        // Disable castle levels and enable only the first one
        for (int i = 0; i < m_castleLevels.Length; i++)
            m_castleLevels[i].gameObject.SetActive(false);

		// The lava dyke takes precedence over the plain moat, and its slowdown still comes from
		// the moat skill value.
		if( gameDataPlayer.HasSkill( "skill_lavadyke" ) )
		{
			m_moatBase.SetActive( true );
			m_lavaDyke.SetActive( true );

			var lavaDyke = m_lavaDyke.GetComponent<LavaDyke>();
			lavaDyke.SpeedReductionPct = SkillSystem.GetSkillValue( "skill_moat" );
			lavaDyke.Damage = SkillSystem.GetSkillValue( "skill_lavadyke" );
		}
		else if( gameDataPlayer.HasSkill( "skill_moat" ) )
		{
			m_moatBase.SetActive( true );
			m_moat.SetActive( true );
			m_moat.GetComponent<Moat>().SpeedReductionPct = SkillSystem.GetSkillValue("skill_moat");
		}

        // Only the highest owned wall skill counts, checked from wall5 down; below wall5 the
        // ballistas stay inactive, so Optimise destroys them.
        if (gameDataPlayer.HasSkill("skill_wall5"))
        {
            m_castleLevels[4].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[4];

			if (gameDataPlayer.HasSkill("skill_ballista1"))
			{
				m_ballista1.gameObject.SetActive(true);
				m_ballista1.Owner = m_player.tag;
				m_ballista1.Damage = SkillSystem.GetSkillValue("skill_ballista1");
			}

			if (gameDataPlayer.HasSkill("skill_ballista2"))
			{
				m_ballista2.gameObject.SetActive(true);
				m_ballista2.Owner = m_player.tag;
				m_ballista2.Damage = SkillSystem.GetSkillValue("skill_ballista2");
			}
        }
        else if (gameDataPlayer.HasSkill("skill_wall4"))
        {
            m_castleLevels[3].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[3];
        }
        else if (gameDataPlayer.HasSkill("skill_wall3"))
        {
            m_castleLevels[2].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[2];
        }
        else if (gameDataPlayer.HasSkill("skill_wall2"))
        {
            m_castleLevels[1].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[1];
        }
        else
        {
            m_castleLevels[0].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[0];
        }

        // The level's total health equals the player's max health, which the level splits across
        // its wall sections.
        m_currentCastleLevel.Initialise(m_player.GetMaxHealth());

        // Must run after m_currentCastleLevel is chosen, since Optimise keeps only that level.
        Optimise();
		
		m_soundIndex = 0;
    }

    /// <summary>
    /// Destruction phases are checked from the lowest threshold up and are only ever raised, so a
    /// hit taking health from 100 to 20 percent sets phase 3 directly.
    /// </summary>
    public void ApplyDamage(float damage, Vector3 damageLocation)
    {
		bool blocked = false;
		m_player.ApplyDamage(damage, out blocked);

		// The effect position takes x and y from the castle's damage anchor and z from the hit.
		Vector3 playerImpactHit = new Vector3( m_damageLocation.position.x, m_damageLocation.position.y, damageLocation.z );

		// A blocked hit only shows the deflection effect and skips structure damage, sound, shake
		// and phase changes.
		if( blocked )
		{
			PoolBoss.SpawnInPool( m_deflectionEffectPrefab.transform, playerImpactHit );
			return;
		}
		/////////////////////////////////////////////////
		// Force feedback
		/////////////////////////////////////////////////
		PoolBoss.SpawnInPool( m_currentCastleLevel.GetImpactEffectHit().transform, playerImpactHit );

		/////////////////////////////////////////////////
		// Structure Damage
		/////////////////////////////////////////////////
		m_currentCastleLevel.ApplyDamage( damage, damageLocation );

		/////////////////////////////////////////////////
		// Sound Management
		/////////////////////////////////////////////////
		int playerHealth = (int)( m_player.CurrentHealth / m_player.MaxHealth * 100.0f );
        
        // Health is a truncated percentage; && binds tighter than ||, so each pair is one stage
        // and a hit advances at most one. Example: 60 of 100 health with index 0 fires the first
        // stage and sets the index to 1, while the 50 percent stage waits for a later hit.
        if (playerHealth <= 75 && m_soundIndex == 0 || playerHealth <= 50 && m_soundIndex == 1 || playerHealth <= 25 && m_soundIndex == 2)
        {
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundMedium());
			m_soundIndex++;
			m_cameraShake.ShakeCamera();
        }
        else if(playerHealth <= 0 && m_soundIndex == 3)
        {
            // The destroyed sound needs 0 percent or less and index 3, so it follows all three
            // medium sounds.
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundDestroyed());
			m_soundIndex++;
			m_cameraShake.ShakeCamera();
        }
		else
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundHit());
        
		/////////////////////////////////////////////////
		// Phase Management
		/////////////////////////////////////////////////
		if( playerHealth <= 5 && m_currentCastleLevel.GetCurrentPhase() < 4 )
			m_currentCastleLevel.SetDestrutionPhase( 4 );
		else if( playerHealth <= 25 && m_currentCastleLevel.GetCurrentPhase() < 3 )
			m_currentCastleLevel.SetDestrutionPhase( 3 );
		else if( playerHealth <= 50 && m_currentCastleLevel.GetCurrentPhase() < 2 )
			m_currentCastleLevel.SetDestrutionPhase( 2 );
		else if( playerHealth <= 75 && m_currentCastleLevel.GetCurrentPhase() < 1 )
			m_currentCastleLevel.SetDestrutionPhase( 1 );
    }

    /// <summary>
    /// Destroys every level except the current one and each inactive ballista. At most one of moat
    /// base, moat or lava dyke is destroyed: the base when no moat skill applies, otherwise the
    /// first inactive one of moat, then dyke.
    /// </summary>
    private void Optimise()
    {
        for (int i = 0; i < m_castleLevels.Length; i++)
        {
            if (m_castleLevels[i] != m_currentCastleLevel)
                GameObject.Destroy(m_castleLevels[i].gameObject);
        }

        if (!m_ballista1.gameObject.activeInHierarchy)
            Destroy(m_ballista1.gameObject);

        if (!m_ballista2.gameObject.activeInHierarchy)
            Destroy(m_ballista2.gameObject);

		if (!m_moatBase.gameObject.activeInHierarchy)
			Destroy( m_moatBase );
        else if (!m_moat.gameObject.activeInHierarchy)
            Destroy(m_moat);
		else if (!m_lavaDyke.gameObject.activeInHierarchy)
			Destroy( m_lavaDyke );

        // Combine the meshes of the child objects
        CombineBase combine = GetComponent<CombineBase>();
        combine.Execute();
    }
}
