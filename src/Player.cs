using com.ootii.Messages;
using UnityEngine;

/// <summary>
/// Holds the player's health, mana and attack speed and rolls the skill and weapon chances for each
/// shot. Stats are read once in Awake, so skill or weapon changes made later in a session are not
/// picked up.
/// </summary>
public class Player : MonoBehaviour
{
    public const int BASE_CRITICAL_DAMAGE = 100;
    public const int BASE_MANA = 25;
    /// <summary>
    /// Seconds between mana regeneration ticks, before level and skill reductions are applied.
    /// </summary>
    public const float BASE_MANA_REGEN_TIME = 0.11f;
    /// <summary>
    /// Seconds taken off the regeneration interval per player level. For example, level 50 gives
    /// 0.11 - 50 * 0.0002 = 0.10 s.
    /// </summary>
    public const float MANA_REGEN_INCREASE_PER_LEVEL = 0.0002f;
    public const float BASE_ATTACK_SPEED = 2.0f;
    public const float BASE_HEALTH = 50.0f;

    [SerializeField] private GameObject m_manaRegenEffect;
    [SerializeField] private Transform m_manaRegenLocation;

    private float m_maxHealth = BASE_HEALTH;
    private float m_currentHealth;

    private float m_maxMana = BASE_MANA;
    private float m_currentMana;
    private float m_manaRegenAmount = 0.03f;
    private float m_manaRegenTime = BASE_MANA_REGEN_TIME;
    private float m_manaRegenElapsedTime;

    private float m_attackSpeed = BASE_ATTACK_SPEED;

    /// <summary>
    /// Static so that a boost set before the scene loads is counted in GetMaxHealth. OnGameExit
    /// resets it to zero.
    /// </summary>
    private static float s_healthBoost;

    private GameManager m_game;
    private PlayerShooting m_shootingScript;

    public float CurrentHealth { get { return m_currentHealth; } }
    public float CurrentMana { get { return m_currentMana; } }
    public float MaxHealth { get { return m_maxHealth; } }
    public float MaxMana { get { return m_maxMana; } }
    public float ManaRegenAmount { get { return m_manaRegenAmount; } }
    public float ManaRegenTime { get { return m_manaRegenTime; } }
    public float AttackSpeed { get { return m_attackSpeed; } }

    private void Awake()
    {
        GameData gameData = GameData.GetInstance();
        // Without game data every stat keeps its field default, and m_shootingScript and m_game
        // stay null.
        if (gameData == null)
        {
            return;
        }

         m_maxHealth = GetMaxHealth();
         m_maxMana = GetMaxMana();

        // set initial values
        m_currentHealth = m_maxHealth;
        m_currentMana = m_maxMana;
        // Computed after max health and mana. The regeneration interval comes from level and
        // skill, independent of the pools.
        m_manaRegenTime = GetManaRegenTime();

        float manaRegen = SkillSystem.GetSkillValue("skill_manaregeneration");
        // The skill value also shortens the interval in GetManaRegenTime, so this skill affects
        // regeneration twice. A value of 10 adds 0.01 mana per tick.
        m_manaRegenAmount += manaRegen / 1000.0f;

        m_attackSpeed = GetAttackSpeed();

        m_shootingScript = GetComponent<PlayerShooting>();
        // Shooting starts disabled and has to be switched on with SetShootingEnabled.
        m_shootingScript.SetShootingEnabled(false);

        m_game = GameManager.GetInstance();
        m_manaRegenElapsedTime = 0.0f;
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener("OnGameExit", OnGameExit, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnGameExit", OnGameExit, true);
    }

    private void Update()
    {
        // do not regenerate mana if player is inactive
        if(m_game == null || !m_game.IsGameRunning())
        {
            return;
        }

        // Only one tick is applied per frame. The tick frame's time is counted too, and subtracting
        // the interval keeps the leftover time instead of dropping it. If the interval is clamped
        // to 0, a tick runs every frame.
        if (m_manaRegenElapsedTime >= m_manaRegenTime)
        {
            RegenerateMana();
            m_manaRegenElapsedTime += Time.deltaTime - m_manaRegenTime;
        }
        else
        {
            m_manaRegenElapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Applies the damage to player
    /// Includes damage reduction checks and damage deflection checks
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="isDamageDeflected"></param>
    public void ApplyDamage(float damage, out bool isDamageDeflected)
    {
        // A deflected hit is dropped completely before any reduction is worked out.
        isDamageDeflected = IsDamageDeflected();

        if (isDamageDeflected)
        {
            return;
        }

        // The reduction is a percentage of the incoming damage. For example, 20% of 10 leaves 8.
        // At 100% or more the result is clamped to zero below.
        damage -= GetDamageReduction(damage);
        
        if(damage < 0)
        {
            damage = 0;
        }
        
        m_currentHealth -= damage;

        // health cannot be below zero
        if (m_currentHealth < 0.0f)
        {
            m_currentHealth = 0.0f;
        }
    }

    /// <summary>
    /// Spends player's mana
    /// Includes spell mana cost check
    /// </summary>
    /// <param name="manaCost"></param>
    public void SpendMana(float manaCost)
    {
        // The cost is cut by a percentage, but it is not clamped. A reduction above 100% gives a
        // negative cost, which adds mana.
        manaCost -= GetSpellManaCostReduction(manaCost);

        m_currentMana -= manaCost;

        // current mana cannot be below zero
        if(m_currentMana < 0.0f)
        {
            m_currentMana = 0.0f;
        }
    }

    public void RegenerateMana()
    {
        // The last tick stops at the maximum, so IsMaxMana's exact comparison holds.
        if (m_currentMana < m_maxMana)
        {
            m_currentMana = Mathf.Min(m_currentMana + m_manaRegenAmount, m_maxMana);
        }
    }
    
    public void RefillMana()
    {
        m_currentMana = m_maxMana;
        PoolBoss.SpawnInPool(m_manaRegenEffect.transform, m_manaRegenLocation.position, new Quaternion());
    }

    public int GetManaRefillCost()
    {
        // The integer cast truncates the ratio. For example, 60 max mana gives (int)2.4 * 2 = 4,
        // and level 7 adds (int)3.5 = 3, for a total of 7.
        int cost = (int) (m_maxMana / BASE_MANA) * 2;
        int playerLevel = GameData.GetInstance().GetPlayerData().GetLevel();
        cost += (int)(playerLevel * 0.5f);

        return cost;
    }
    
    public void SetShootingEnabled(bool isEnabled)
    {
        m_shootingScript.SetShootingEnabled(isEnabled);
    }

    /// <summary>
    /// Get amount of damage to be inflicted per arrow [player damage]
    /// This include random damage as well as critical damage buff
    /// </summary>
    /// <returns></returns>
    public float GetDamage(bool isCriticalDamage = false)
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        Inventory inventory = gameData.GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        // The integer Range overload excludes its upper bound, so the + 1 makes the weapon max
        // damage possible. Both bounds are ints, which makes the result a whole number.
        float damage = UnityEngine.Random.Range(inventory.GetWeaponMinDamage(weaponDef), inventory.GetWeaponMaxDamage(weaponDef) + 1);
        
        // check if player has transcendence skill
        if (playerData.HasSkill("skill_transcendency"))
        {
            damage += (int)SkillSystem.GetSkillValue("skill_transcendency");
        }

        // add critical damage
        if(isCriticalDamage)
        {
            // The critical bonus is at least 100% of the rolled damage, so a critical hit always
            // at least doubles it.
            damage += GetCriticalDamage(damage);
        }

        return damage;
    }

    public float GetSpellDamage(float baseDamage)
    {
        Inventory inventory = GameData.GetInstance().GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        float damagePercentage = 0.0f;
        if(weaponDef.HasEffect(EffectBaseDef.EType.SpellDamage))
        {
            damagePercentage += inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.SpellDamage);
        }
        // Weapon spell damage is a percentage. For example, 30% turns 20 into 26.
        baseDamage += baseDamage * damagePercentage / 100.0f;

        return baseDamage;
    }

    /// <summary>
    /// Returns if arrow will penetrate
    /// </summary>
    /// <returns></returns>
    public bool IsArrowPenetrate()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        if (playerData.HasSkill("skill_penetration"))
        {
            float penetrationPercentage = SkillSystem.GetSkillValue("skill_penetration");
            // The roll is from 0 to 99. The <= comparison means a skill value of 0 still succeeds
            // on a roll of 0, roughly 1 in 100.
            int randomValue = UnityEngine.Random.Range(0, BASE_CRITICAL_DAMAGE);

            // check if penetration skill can works
            if (randomValue <= penetrationPercentage)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Return if arrow will be fire once or multiple times
    /// </summary>
    /// <returns></returns>
    public bool IsSingleShot()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        if (playerData.HasSkill("skill_singleshot"))
        {
            float singleShotPercentage = SkillSystem.GetSkillValue("skill_singleshot");
            int randomValue = UnityEngine.Random.Range(0, BASE_CRITICAL_DAMAGE);

            // check if single shot skill can works
            if (randomValue <= singleShotPercentage)
            {
                return true;
            }
        }

        return false;
    }

    
    /// <summary>
    /// Return if arrow have stun effect or not
    /// </summary>
    /// <returns></returns>
    public bool IsArrowStun()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        if (playerData.HasSkill("skill_stunningarrow"))
        {
            float stunPercentage = SkillSystem.GetSkillValue("skill_stunningarrow");
            int randomValue = UnityEngine.Random.Range(0, BASE_CRITICAL_DAMAGE);

            // check if successfull stun percentage make stun
            if (randomValue < stunPercentage)
            {
                return true;
            }
        }

        return false;
    }
    
    public static void SetHealthBoost(float healthBoost)
    {
        s_healthBoost = healthBoost;
    }
    
    /// <summary>
    /// Get player's max health
    /// </summary>
    /// <returns></returns>
    public float GetMaxHealth()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();
        
        float maxHealth = BASE_HEALTH;

        if (playerData == null)
        {
            return maxHealth;
        }
        
        // Only the highest wall skill owned counts. The tiers do not stack.
        if(playerData.HasSkill("skill_wall5"))
        {
            maxHealth += SkillSystem.GetSkillValue("skill_wall5");
        }
        else if (playerData.HasSkill("skill_wall4"))
        {
            maxHealth += SkillSystem.GetSkillValue("skill_wall4");
        }
        else if (playerData.HasSkill("skill_wall3"))
        {
            maxHealth += SkillSystem.GetSkillValue("skill_wall3");
        }
        else if (playerData.HasSkill("skill_wall2"))
        {
            maxHealth += SkillSystem.GetSkillValue("skill_wall2");
        }
        else if (playerData.HasSkill("skill_wall1"))
        {
            maxHealth += SkillSystem.GetSkillValue("skill_wall1");
        }

        Inventory inventory = gameData.GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if (weaponDef.HasEffect(EffectBaseDef.EType.Health))
        {
            maxHealth += (int)inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.Health);
        }

        // Applied last, after the skill and weapon health.
        maxHealth += s_healthBoost;

        return maxHealth;
    }
    
    /// <summary>
    /// return if current mana is already on max or not 
    /// </summary>
    /// <returns></returns>
    public bool IsMaxMana()
    {
        return (m_currentMana == m_maxMana);
    }
    
    /// <summary>
    /// Return if damage is deflected or not
    /// </summary>
    /// <returns></returns>
    public bool IsDamageDeflected()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        // deflection chance
        float deflectionPercentage = 0.0f;
        if (playerData.HasSkill("skill_deflection"))
        {
            deflectionPercentage += SkillSystem.GetSkillValue("skill_deflection");
        }

        Inventory inventory = GameData.GetInstance().GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if(weaponDef.HasEffect(EffectBaseDef.EType.DamageDeflection))
        {
            deflectionPercentage += inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.DamageDeflection);
        }

        // The roll is from 0 to 99 and compared with <, so the chance is exactly the percentage
        // and 100 or more always deflects.
        int randomValue = UnityEngine.Random.Range(0, BASE_CRITICAL_DAMAGE);

        // check if deflection percentage can works
        if (randomValue < deflectionPercentage)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return if shot will result a critical hit or not
    /// </summary>
    /// <returns></returns>
    public bool IsCriticalDamage()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        float criticalDamagePercentage = 0.0f;
        if (playerData.HasSkill("skill_criticalshot"))
        {
            criticalDamagePercentage += SkillSystem.GetSkillValue("skill_criticalshot");
        }

        Inventory inventory = gameData.GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if (weaponDef.HasEffect(EffectBaseDef.EType.CriticalChance))
        {
            // The weapon critical chance is truncated to an integer. The skill part is not.
            criticalDamagePercentage += (int)inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.CriticalChance);
        }

        int randomValue = UnityEngine.Random.Range(0, BASE_CRITICAL_DAMAGE);

        // check if some arrow can deal critical damage
        if (randomValue < criticalDamagePercentage)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return AttackSpeed [Player]
    /// </summary>
    /// <returns></returns>
    public float GetAttackSpeed()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        float attackSpeed = BASE_ATTACK_SPEED;	
        
        if(playerData == null)
        {
            return attackSpeed;
        }
        
        if(playerData.HasSkill("skill_haste"))
        {
            float hastePercentage = SkillSystem.GetSkillValue("skill_haste");
            // Haste adds a percentage of the base. For example, 25% gives 2.0 + 0.5 = 2.5. This
            // value is used as the shooting animation speed.
            attackSpeed += hastePercentage * attackSpeed / 100.0f;
        }

        return attackSpeed;
    }
    
    /// <summary>
    /// Method is called when game exits
    /// Logic such as reseting health boost can be done here
    /// </summary>
    /// <param name="message"></param>
    private void OnGameExit(IMessage message)
    {
        s_healthBoost = 0.0f;
    }
    
    /// <summary>
    /// Get player mana and checks skills that increase mana
    /// </summary>
    /// <returns></returns>
    private float GetMaxMana()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();
        float mana = BASE_MANA;

        if (playerData == null)
        {
            return mana;
        }

        if (playerData.HasSkill("skill_mana"))
        {
            mana += SkillSystem.GetSkillValue("skill_mana");
        }
        Inventory inventory = gameData.GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if (weaponDef.HasEffect(EffectBaseDef.EType.Mana))
        {
            mana += (int)inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.Mana);
        }

        return mana;
    }

    /// <summary>
    /// Calculates mana regen time
    /// Factors include level of the player and skill "skill_manaregeneration"
    /// </summary>
    /// <returns></returns>
    private float GetManaRegenTime()
    {
        GameData gameData = GameData.GetInstance();
        float regenTime = BASE_MANA_REGEN_TIME;
        if (gameData == null)
        {
            return regenTime;
        }

        GameDataPlayer playerData = gameData.GetPlayerData();
        if (playerData == null)
        {
            return regenTime;
        }

        regenTime = BASE_MANA_REGEN_TIME;

        regenTime -= playerData.GetLevel() * MANA_REGEN_INCREASE_PER_LEVEL;

        // check if has skill mana regeneration
        if (playerData.HasSkill("skill_manaregeneration"))
        {
            float regenPercentage = SkillSystem.GetSkillValue("skill_manaregeneration");
            // The skill percentage comes off the base interval, not the level-reduced one. For
            // example, 10 takes off 0.011 s.
            regenPercentage = (regenPercentage * BASE_MANA_REGEN_TIME) / 100.0f;
            regenTime -= regenPercentage;
        }

        // Clamping to zero makes regeneration tick every frame in Update.
        if (regenTime < 0)
        {
            regenTime = 0;
        }
        return regenTime;
    }

    /// <summary>
    /// Return reduced spell mana cost if spell is used
    /// </summary>
    /// <param name="baseManaCost"></param>
    /// <returns></returns>
    private float GetSpellManaCostReduction(float baseManaCost)
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        float manaReductionPercentage = 0.0f;
        if (playerData.HasSkill("skill_improvedformula"))
        {
            manaReductionPercentage += SkillSystem.GetSkillValue("skill_improvedformula");
        }

        float manaReduction = (manaReductionPercentage * baseManaCost) / 100.0f;
        return manaReduction;
    }

    /// <summary>
    /// Return total incremental damage reduction
    /// </summary>
    /// <param name="baseDamage"></param>
    /// <returns></returns>
    private float GetDamageReduction(float baseDamage)
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();
        float damageReductionPercentage = 0.0f;
        
        if (playerData.HasSkill("skill_damagereduction"))
        {
            damageReductionPercentage += SkillSystem.GetSkillValue("skill_damagereduction");
        }

        Inventory inventory = gameData.GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if(weaponDef.HasEffect(EffectBaseDef.EType.DamageReduction))
        {
            damageReductionPercentage += inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.DamageReduction);
        }
        
        float damageReduction = (damageReductionPercentage * baseDamage) / 100.0f;
        return damageReduction;
    }

    /// <summary>
    /// Return total incremental critical damage
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    private float GetCriticalDamage(float damage)
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        // Starts at 100 so that a critical hit adds the full damage again, plus any skill or
        // weapon bonus.
        float criticalDamagePercentage = BASE_CRITICAL_DAMAGE;
        if (playerData.HasSkill("skill_criticalpower"))
        {
            criticalDamagePercentage += SkillSystem.GetSkillValue("skill_criticalpower");
        }

        Inventory inventory = GameData.GetInstance().GetInventory();
        WeaponDef weaponDef = inventory.GetEquippedWeapon();
        if (weaponDef.HasEffect(EffectBaseDef.EType.CriticalDamage))
        {
            criticalDamagePercentage += inventory.GetWeaponEffectValue(weaponDef, EffectBaseDef.EType.CriticalDamage);
        }
        
        // calculates the damage to be added in percentage
        float criticalDamage = (criticalDamagePercentage * damage) / 100.0f;

        return criticalDamage;
    }
}
