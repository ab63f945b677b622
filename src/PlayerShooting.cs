/*
 * Turns a tap or click into one to three arrows fired at whatever the camera ray hits on the
 * attackable layer. OnEnable caches game data and reads the multiple-arrows skill. Start spawns
 * the equipped weapon under the attachment point and scales both shoot animations by the player's
 * attack speed. Update starts ShootCoroutine on input; the coroutine turns the body toward the
 * target, waits for the turn, then builds each projectile with damage and effects taken from
 * Player. m_isCurrentlyShooting is shared between Update and the coroutine so only one shot runs
 * at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Player Ranger Shooting Mechanic
/// </summary>
public class PlayerShooting : MonoBehaviour
{
    /// <summary>
    /// Used both as the tween duration for turning the body and as the wait before firing, so the
    /// arrow leaves after the turn has finished.
    /// </summary>
    private const float BODY_ROTATION_TIME = 0.1f; // time in second

    [SerializeField] private Transform m_weaponAttachment;
    [SerializeField] private GameObject m_projectile;

    [SerializeField] private string m_raycastLayer;
    [SerializeField] private string[] m_ignoreTags;

    [SerializeField] private Player m_player;

    [SerializeField] private GameObject m_bodyManipulator;
    [SerializeField] private Animation m_animation;

    private GameObject m_weaponObj;
    private Animation m_weaponAnimation;

    private WeaponDef m_weaponDef;

    private LayerMask m_attackableLayerMask;

    private bool m_isShootingEnabled = true;
    private bool m_isCurrentlyShooting;
    /// <summary>
    /// Arrows per shot: 1 by default, 2 with the multiple-arrows skill, and 3 once that skill
    /// reaches level 15.
    /// </summary>
    private int m_arrowsCount = 1;
    private int m_multipleArrowsSkillLevel;
    /// <summary>
    /// Percentage of normal damage the second arrow deals; the third arrow deals half of it.
    /// </summary>
    private float m_multipleArrowsSkillValue;

    private GameData m_gameData;
    private GameDataPlayer m_playerData;
    private Inventory m_inventory;
    private GameDataAssets m_assetsData;

    private ProjectilesManager m_projectilesManager;

    private Transform m_bodyManipulatorTransform;
    
    /// <summary>
    /// Cached so each shot reuses one wait object instead of allocating a new one.
    /// </summary>
    private WaitForSeconds m_waitForSeconds = new WaitForSeconds(BODY_ROTATION_TIME);

    private void OnEnable()
    {
        // Start depends on m_gameData being set here, through GetPlayerInventory; Unity runs
        // OnEnable before Start, so that order holds on the first enable.
        m_gameData = GameData.GetInstance();
        if (m_gameData == null)
        {
            return;
        }

        m_playerData = m_gameData.GetPlayerData();
        m_inventory = m_gameData.GetInventory();
        m_assetsData = m_gameData.GetAssetsData();
        m_bodyManipulatorTransform = m_bodyManipulator.transform;

        if (m_playerData.HasSkill("skill_multiplearrows"))
        {
            m_arrowsCount = 2;
            m_multipleArrowsSkillLevel = m_playerData.GetSkillLevel("skill_multiplearrows");
            m_multipleArrowsSkillValue = SkillSystem.GetSkillValue("skill_multiplearrows");
            if (m_multipleArrowsSkillLevel >= 15)
            {
                m_arrowsCount = 3;
            }
        }

        // Holds the layer index, not a bit mask; ShootCoroutine shifts 1 by it to build the mask
        // for the raycast.
        m_attackableLayerMask = LayerMask.NameToLayer(m_raycastLayer);
        
        // A coroutine stopped in OnDisable can leave this flag true, so it is reset here;
        // otherwise shooting would stay blocked after re-enabling.
        m_isCurrentlyShooting = false;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void Start()
    {
        // check player data
        if (GetPlayerInventory() == null)
        {
            return;
        }
        
        // get equipped weapon def
        m_weaponDef = GetPlayerInventory().GetEquippedWeapon();
        
        // if weapon def is null, then all other operations will be stopped
        if (m_weaponDef == null)
        {
            return;
        }
        m_projectilesManager = ProjectilesManager.Instance;

        // load weapon asset
        m_weaponObj = (GameObject)Instantiate(m_weaponDef.WeaponPrefab);
        // The weapon is parented to the attachment and its local transform reset, so it sits on
        // that point whatever offsets the prefab has.
        m_weaponObj.transform.parent = m_weaponAttachment;
        m_weaponObj.transform.localPosition = Vector3.zero;
        m_weaponObj.transform.localRotation = Quaternion.identity;
        m_weaponObj.transform.localScale = Vector3.one;

        m_weaponAnimation = m_weaponObj.GetComponent<Animation>();
        
        float attackSpeed = m_player.AttackSpeed;
        // Both clips use the attack speed as a playback multiplier, so the base 2.0 plays them
        // twice as fast. Update waits while the body clip plays, so this sets the fire rate.
        m_animation[PlayerAnimations.ANIM_SHOOT].speed = attackSpeed;
        m_weaponAnimation[PlayerAnimations.ANIM_WEAPON_SHOOT].speed = attackSpeed;

    }

    private void Update()
    {
        // Any of these blocks a new shot: the previous shot's animation still playing, an open
        // popup, or a coroutine still turning the body.
        if(m_animation.IsPlaying(PlayerAnimations.ANIM_SHOOT) || UIActions.GetInstance().IsAnyPopUpActive() || m_isCurrentlyShooting)
        {
            return;
        }

        // if shooting is enabled
        if (m_isShootingEnabled)
        {
            // if iOS or Android
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // if touch is started
                if (Input.touchCount <= 0)
                {
                    return;
                }
                
                Touch touch = Input.touches[0];
                
                // A shot starts on every frame the finger stays down (any phase except Ended or
                // Canceled), so holding gives repeated fire as soon as the checks above allow.
                if (
                    touch.phase != TouchPhase.Ended
                    && touch.phase != TouchPhase.Canceled)
                {
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    StartCoroutine(ShootCoroutine(ray));
                }
            }
            else
            {
                // GetButton is true on every held frame, so holding Fire1 repeats shots the same
                // way; the mouse button fires only on the frame it is pressed.
                if (Input.GetMouseButtonDown(0) || Input.GetButton("Fire1"))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    StartCoroutine(ShootCoroutine(ray));
                }
            }
        }
    }

    private IEnumerator ShootCoroutine(Ray ray)
    {
        // ignore multiple touches
        if(m_isCurrentlyShooting)
        {
            yield break;
        }
        
        // StartCoroutine runs this method synchronously up to the first yield, so the flag is
        // already set when Update runs on the next frame.
        m_isCurrentlyShooting = true;
        
        // ray-cast!
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, 1 << m_attackableLayerMask))
        {
            // check if hit object is to be ignored
            string tag = hit.transform.tag;
            for (int i = 0; i < m_ignoreTags.Length; i++)
            {
                // A match with any entry in m_ignoreTags cancels the whole shot before the body
                // turns.
                if (tag == m_ignoreTags[i])
                {
                    // stop operations
                    m_isCurrentlyShooting = false;
                    yield break;
                }
            }

            // get hit position
            Vector3 hitPosition;
            
            // if enemy
            if (hit.transform.tag == "Enemy")
            {
                // aim at enemy chest
                Transform target = hit.transform;
                // Enemies are expected to carry a CapsuleCollider. Its center, converted from
                // local to world space, gives a mid-body aim point instead of the surface point
                // the ray hit.
                hitPosition = target.TransformPoint(((CapsuleCollider)target.GetComponent<Collider>()).center);
            }
            else
            {
                // aim at point
                hitPosition = hit.point;
            }

            Vector3 bodyOrigin = m_bodyManipulatorTransform.position;
            Quaternion rotation = Quaternion.LookRotation(hitPosition - bodyOrigin);
            // The tween rotates the body over the following frames; the wait below lets it finish
            // before the animations and arrows start.
            LeanTween.rotate(m_bodyManipulatorTransform.gameObject, rotation.eulerAngles, BODY_ROTATION_TIME);

            yield return m_waitForSeconds;

            // shooting animations
            m_animation.Play(PlayerAnimations.ANIM_SHOOT);
            m_weaponAnimation.Play(PlayerAnimations.ANIM_WEAPON_SHOOT);

            Vector3 arrowOrigin = m_weaponAttachment.position;
            
            Vector3 targetPosition = new Vector3();
            float offset = 0.0f;
            
            // shoot arrows
            for (int i = 1; i <= m_arrowsCount; i++)
            {
                // set arrow offset
                if (i == 2)
                {
                    // The offset is applied along world z, not across the aim direction, so the
                    // spread of the extra arrows depends on how the scene is laid out.
                    offset = -1.5f;
                }
                else if (i == 3)
                {
                    offset = 1.5f;
                }
                
                // set target position
                targetPosition.x = hitPosition.x;
                targetPosition.y = hitPosition.y;
                targetPosition.z = hitPosition.z + offset;
                
                // calculate direction
                Vector3 arrowDirection = targetPosition - arrowOrigin;
                arrowDirection.Normalize();

                Transform newProjectile = m_projectilesManager.CreateProjectile(m_projectile);
                newProjectile.position = arrowOrigin;
                newProjectile.LookAt(arrowOrigin + arrowDirection);

                // play sound
                DarkTonic.MasterAudio.MasterAudio.PlaySound("bow_release_arrow");

                Projectile projectileScript = newProjectile.GetComponent<Projectile>();
                projectileScript.OwnerTag = m_player.tag;

                // check if player has single shot skill
                bool isSingleShot = false;
                // Each extra arrow unlocks perks at its own multiple-arrows level. Arrow 2 gets
                // critical at 5, stun at 10, penetration at 15, single shot at 20 and weapon
                // effects at 25. Arrow 3, present from 15, gets each one 10 levels later, at 15,
                // 20, 25, 30 and 35. The first arrow always qualifies.
                if (i == 1 || (i == 2 && m_multipleArrowsSkillLevel >= 20) || (i == 3 && m_multipleArrowsSkillLevel >= 30))
                {
                    if (m_player.IsSingleShot())
                    {
                        SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_singleshot");
                        projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                        isSingleShot = true;
                    }
                }

                // A single-shot arrow skips damage and every effect below, keeping only the
                // single-shot effect and the penetration roll.
                if (!isSingleShot)
                {
                    // different percentage of damage for each arrow
                    bool isCriticalDamage = false;
                    if (i == 1 || (i == 2 && m_multipleArrowsSkillLevel >= 5) || (i == 3 && m_multipleArrowsSkillLevel >= 15))
                    {
                        isCriticalDamage = m_player.IsCriticalDamage();
                    }
                    
                    float damagePercentage = 100.0f;
                    if (i == 2)
                    {
                        // For example, with a skill value of 60 and a rolled damage of 20, arrow 2
                        // deals 60 * 20 / 100 = 12 and arrow 3 deals 30 * 20 / 100 = 6.
                        damagePercentage = m_multipleArrowsSkillValue;
                    }
                    else if (i == 3)
                    {
                        damagePercentage = m_multipleArrowsSkillValue / 2;
                    }

                    // GetDamage adds the critical bonus before this percentage is applied, so
                    // extra arrows scale their critical damage down as well.
                    float damage = (damagePercentage * m_player.GetDamage(isCriticalDamage)) / 100.0f;
                    projectileScript.Damage = damage;

                    // check if weapon have additional effects
                    if (i == 1 || (i == 2 && m_multipleArrowsSkillLevel >= 25) || (i == 3 && m_multipleArrowsSkillLevel >= 35))
                    {
                        // Scans the weapon's effects in order and attaches only the first one
                        // whose prefab carries an Effect component, configured with that effect's
                        // definition.
                        for (int j = 0; j < m_weaponDef.EffectsCount; j++)
                        {
                            EffectBaseDef effectDef = GetPlayerInventory().GetWeaponEffect(m_weaponDef, j);
                            GameObject effectObj = effectDef.EffectPrefab;

                            if (effectObj != null)
                            {
                                // should only have one effect
                                Effect effect = effectObj.GetComponent<Effect>();
                                if (effect != null)
                                {
                                    effect.SetEffectDef(effectDef);
                                    effect.Initialise();
                                    projectileScript.AddEffect(effect);
                                    break;
                                }
                            }
                        }
                    }
                    
                    // check if player has stun attack
                    if (m_player.IsArrowStun() && 
                            (i == 1 || (i == 2 && m_multipleArrowsSkillLevel >= 10) || (i == 3 && m_multipleArrowsSkillLevel >= 20)))
                    {
                        SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_stunningarrow");
                        projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                    }

                    // check if player has repeal skill
                    if (i == 1 && m_playerData.HasSkill("skill_repeal"))
                    {
                        SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_repeal");
                        // The force is written onto the effect component from the skill asset
                        // before it is attached; only the first arrow gets the push.
                        EffectPushBack pushEffect = skillDef.Effect.GetComponent<Effect>() as EffectPushBack;
                        
                        // set additional stat to effect
                        pushEffect.Force = SkillSystem.GetSkillValue("skill_repeal");
                        projectileScript.AddEffect(pushEffect);
                    }

                    if (isCriticalDamage)
                    {
                        SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_criticalshot");
                        projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                    }
                }

                if (i == 1 || (i == 2 && m_multipleArrowsSkillLevel >= 15) || (i == 3 && m_multipleArrowsSkillLevel >= 25))
                {
                    // Penetration is rolled separately for each qualifying arrow, so arrows of one
                    // shot can differ.
                    projectileScript.CanPenetrate = m_player.IsArrowPenetrate();
                }

                // fire arrow!
                projectileScript.ActivateProjectile();
            }
        }
        // Reached both after a raycast miss and after firing, so a click on nothing frees the next
        // shot at once.
        m_isCurrentlyShooting = false;
    }
    
    public void SetShootingEnabled(bool isEnabled)
    {
        m_isShootingEnabled = isEnabled;
    }

    private Inventory GetPlayerInventory()
    {
        if (m_gameData == null)
        {
            return null;
        }

        // inventory data obtained from GameData won't be NULL in the first play session
        // used m_gameData.LoadInventoryData()
        if (m_inventory == null)
        {
            // Fetched again only while still null, so a later call picks up an inventory that
            // GameData did not yet have when OnEnable ran.
            m_inventory = m_gameData.GetInventory();
        }

        return m_inventory;
    }
}
