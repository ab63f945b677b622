using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Class used for displaying a visual representation of a spell.
/// </summary>
public class SpellMarker : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem		m_particleSystem;		/// The particle system attached to this spell
	
	private UISpellSlot			m_spellSlot;			/// Ref for the UI slot of this spell
	private bool				m_isReleasedSpell;		/// Did we have a spell release. Needed to decide if we should cast the spell or despawn the visual representation
	private bool				m_isDraggedMarker;		/// Are we dragging the spell until marker. Needed to decide if we should cast the spell or despawn the visual representation
	private Transform			m_cachedTransform;		/// Cached inherited Transform
	
	/// <summary>
	/// Raycasts only hit physics layer 8, which is used here as the ground.
	/// </summary>
	private int					m_layerMaskGround = 1 << 8;					// The ground layer mask
	
	/// <summary>
	/// The spell slot which the spell belongs to.
	/// </summary>
	/// <value>The spell slot.</value>
	public UISpellSlot SpellSlot
	{
		get { return m_spellSlot; }
		set { m_spellSlot = value; }
	}
	#region Methods
	
	/// <summary>
	/// MonoBehaviour method implementation.
	/// </summary>
	private void Awake()
	{
		m_cachedTransform = this.gameObject.GetComponent<Transform>();
	}
	
	/// <summary>
	/// MonoBehaviour method implementation.
	/// </summary>
	private void OnEnable()
	{
		// Every handler added here is removed in OnDisable; pooled markers are enabled again and
		// would otherwise add the handlers twice.
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onDraggingEndE += OnDragginEnd;
		IT_Gesture.onTouchUpE += OnTouchUp;
		
		// Places the marker under the current pointer when it spawns; if the ray misses, the
		// marker keeps its old position and stays hidden.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if( Physics.Raycast(ray, out hit, 1000, m_layerMaskGround) ) 
		{
			DisplayMarker(true);
			
			Vector3 point = new Vector3(hit.point.x, hit.point.y, hit.point.z);
			
			m_cachedTransform.position = point;			
		}
		
		// These flags are cleared on every spawn because pooled instances are reused.
		m_isReleasedSpell = false;
		m_isDraggedMarker = false;
	}
	
	/// <summary>
	/// MonoBehaviour method implementation.
	/// </summary>
	private void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onDraggingEndE -= OnDragginEnd;
		IT_Gesture.onTouchUpE -= OnTouchUp;
	}
	
	/// <summary>
	/// Called when touch up event occurs.
	/// </summary>
	/// <param name="touch">Touch.</param>
	private void OnTouchUp(Touch touch)
	{
		// A tap without a drag cancels: the marker is despawned and shooting comes back, with no
		// mana spent.
		if(m_isDraggedMarker)
		{
			ReleaseSpell();
		}
		else
		{
			PoolBoss.Despawn(m_cachedTransform);
			
			Player player = GameManager.GetInstance().GetPlayer();
			player.SetShootingEnabled(true);
		}
	}
	
	/// <summary>
	/// Called when mouse up event occurs.
	/// </summary>
	/// <param name="pos">Position.</param>
	private void OnMouseUp(Vector2 pos)
	{
		if(m_isDraggedMarker)
		{
			ReleaseSpell();
		}
		else
		{
			PoolBoss.Despawn(m_cachedTransform);
			
			Player player = GameManager.GetInstance().GetPlayer();
			player.SetShootingEnabled(true);
		}
	}
	
	
	/// <summary>
	/// Called when we drag the spell marker.
	/// </summary>
	/// <param name="dragInfo">Drag info.</param>
	private void OnDragging(DragInfo dragInfo)
	{
		Ray ray = Camera.main.ScreenPointToRay(dragInfo.pos);
		RaycastHit hit;
		
		if( Physics.Raycast(ray, out hit, 1000, m_layerMaskGround) ) 
		{
			Vector3 point = new Vector3(hit.point.x, hit.point.y, hit.point.z);
			
			m_cachedTransform.position = point;			
		}
		
		// Set even if the ray misses, so the release still casts at the last ground point hit.
		m_isDraggedMarker = true;
	}
	
	/// <summary>
	/// Called when spell marker dragging ends.
	/// </summary>
	/// <param name="dragInfo">Drag info.</param>
	private void OnDragginEnd(DragInfo dragInfo)
	{
		ReleaseSpell();
	}
	
	/// <summary>
	/// Releases the spell. Despawn the spell marker object and spawn the spell projectile. Start cooldown.
	/// </summary>
	private void ReleaseSpell()
	{
		// Both drag end and touch up can call this for one gesture; the flag makes sure the spell
		// is cast only once.
		if(m_isReleasedSpell)
			return;
		
		SkillSpellDef spellDef = m_spellSlot.SpellDef;												/// The spelld definition
		
		Player player					= GameManager.GetInstance().GetPlayer();					/// The player. Needed to handle the spell properly, cost, damage
		GameDataPlayer playerData		= GameData.GetInstance().GetPlayerData();					/// The player data. Needed to know the level of the spell (damage, effects)
		
		GameObject spellEffect	= PoolBoss.SpawnInPool(spellDef.ParticlePrefab.transform, 
			                                         m_cachedTransform.position, 
			                                         Quaternion.identity).gameObject;													/// Step one get a hold on the projectile

		Spell spell	= spellEffect.GetComponent<Spell>();											/// Get a hold on the Spell component of the projectile. Needed for calculations and settings
		
		// Damage comes from the spell's value at the player's skill level, passed through the
		// player's spell damage scaling.
		float damage	= player.GetSpellDamage(spellDef.GetValue(playerData.GetSkillLevel(spellDef.ID)));		/// The actual spell damage
		
		spell.Damage		= damage;																/// Set the damage the spell will inflict on collision
		
		player.SpendMana(spellDef.ManaCost);													/// Spend the player's mana pool
		m_spellSlot.SetCooldown();																/// Start the cooldown timer
		
		player.SetShootingEnabled(true);														/// Enable shooting for the player-> recover from stance
		
		// This also despawns the marker; the fields set afterwards are reset again in OnEnable.
		DisplayMarker(false);																/// Hide the particle effect and despawn
		
		// Play the sound of the spell
		MasterAudio.PlaySound(spell.SoundEffect);
		
		m_isReleasedSpell = true;
		m_isDraggedMarker = false;

		GameManager.GetInstance().UsedSpell = true;
	}

	/// <summary>
	/// Displays the marker. Default particle is played from the inspector
	/// </summary>
	/// <param name="display">If set to <c>true</c> display.</param>
	public void DisplayMarker(bool display)
	{
		if(display)
		{
			if(m_particleSystem.isPlaying == false)
			{
				m_particleSystem.Play();
				
				// Child particle systems are started and stopped one by one; every direct child
				// needs a ParticleSystem.
				foreach(Transform childEffect in m_particleSystem.transform)
				{
					childEffect.GetComponent<ParticleSystem>().Play();
				}
			}
		}
		else
		{
			
			if(m_particleSystem.isPlaying == true)
			{
				m_particleSystem.Stop();
				
				foreach(Transform childEffect in m_particleSystem.transform)
				{
					childEffect.GetComponent<ParticleSystem>().Stop();
				}
			}

			// Hiding always returns the marker to the pool, even when it was not playing.
			PoolBoss.Despawn(m_cachedTransform);
		}
		
	}
	#endregion
}
