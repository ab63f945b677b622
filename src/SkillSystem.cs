/*
 * Holds the skill ID constants and the skill math: an experience table per level, skill values
 * looked up from asset definitions by level, and upgrade costs. Initialise must run before
 * GetNextLevelExperience, because the table is filled only there. Values and costs read the
 * player's saved skill levels through GameData. Whenever the player owns Bargain, it lowers the
 * cost GetSkillCost returns.
 */
using UnityEngine;

public class SkillSystem
{	
	//------------
	// ARCHER TOWER
	//------------
	
	// CRITICAL
	public const string ID_SKILL_CRITICAL_SHOT = "skill_criticalshot";
	public const string ID_SKILL_CRITICAL_POWER = "skill_criticalpower";
	public const string ID_SKILL_TRANSCENDENCY = "skill_transcendency";
	public const string ID_SKILL_REPEAL = "skill_repeal";
	
	// DAMAGE
	public const string ID_SKILL_HASTE = "skill_haste";
	public const string ID_SKILL_STUNNING_ARROW = "skill_stunningarrow";
	public const string ID_SKILL_RAVEN = "skill_raven";
	public const string ID_SKILL_PENETRATION = "skill_penetration";
	public const string ID_SKILL_MULTIPLE_ARROWS = "skill_multiplearrows";
	public const string ID_SKILL_SINGLE_SHOT = "skill_singleshot";
	
	//------------
	// KINGDOM TOWER
	//------------
	public const string ID_SKILL_WALL1 = "skill_wall1";
	public const string ID_SKILL_DEFLECTION = "skill_deflection"; 
	public const string ID_SKILL_WALL2 = "skill_wall2";
	public const string ID_SKILL_WALL3 = "skill_wall3";
	public const string ID_SKILL_TRAP_MINES1 = "skill_mines1";
	public const string ID_SKILL_MOAT = "skill_moat";
	public const string ID_SKILL_DAMAGE_REDUCTION = "skill_damagereduction";
	public const string ID_SKILL_TRAP_MINES2 = "skill_mines2";
	public const string ID_SKILL_WALL4 = "skill_wall4";
	public const string ID_SKILL_TRAP_MINES3 = "skill_mines3";
	public const string ID_SKILL_LAVA_DYKE = "skill_lavadyke";
	public const string ID_SKILL_WALL5 = "skill_wall5";

    // SPELLS
    public const string ID_SKILL_SPELL_EXPLOSION1 = "spell_explosion1";
    public const string ID_SKILL_MANA = "skill_mana";
    public const string ID_SKILL_MANA_REGENERATION = "skill_manaregeneration";

    public const string ID_SKILL_SPELL_LIGHTING_STRIKE1 = "spell_lightingstrike1";

    public const string ID_SKILL_SPELL_TORNADO1 = "spell_tornado1";

    public const string ID_SKILL_IMPROVED_FORMULA = "skill_improvedformula";

    public const string ID_SKILL_SPELL_EXPLOSION2 = "spell_explosion2";

    public const string ID_SKILL_SPELL_LIGHTING_STRIKE2 = "spell_lightingstrike2";

    public const string ID_SKILL_SPELL_TORNADO2 = "spell_tornado2";

    public const string ID_SKILL_SPELL_EXPLOSION3 = "spell_explosion3";

    public const string ID_SKILL_SPELL_LIGHTING_STRIKE3 = "spell_lightingstrike3";

    public const string ID_SKILL_SPELL_TORNADO3 = "spell_tornado3";

    // UPGRADES
    public const string ID_SKILL_GOLD_HUNTER = "skill_goldhunter";
    public const string ID_SKILL_TRANSMUTATION = "skill_transmutation";
    public const string ID_SKILL_BARGAIN = "skill_bargain";

    public const string ID_SKILL_BALLISTA1 = "skill_ballista1";
    public const string ID_SKILL_BALLISTA2 = "skill_ballista2";

	//------------
	// IMPLEMENTATION
	//------------

    public const int MAX_LEVEL = 99;
	
    /// <summary>
    /// Has one entry per level from 1 to MAX_LEVEL, at index level - 1. All entries are zero until
    /// Initialise runs.
    /// </summary>
    private static int[] m_nextLevelExperience = new int[SkillSystem.MAX_LEVEL];

	// --------------------------------------------
	// Initialise
	// --------------------------------------------
	public static void Initialise ()
	{
		int currentExperienceNeed;
        int experienceDifference;

        currentExperienceNeed = 0;
        experienceDifference = 0;

        // Each level adds level + 160 * 2^(level / 7) to a running total, and the entry stored is
        // a quarter of that total. For level 1, 1 + 160 * 1.104 = 177.65, floored to 177, so the
        // entry is 177 / 4 = 44. Level 2 adds 197, making the total 374 and the entry 93.
        for (int level = 1; level <= m_nextLevelExperience.Length; level++)
        {
            // Actual Difference Formula
            currentExperienceNeed += (int)Mathf.Floor(level + 160 * Mathf.Pow(2, level / 7.0f));


            // currentExperienceNeed / 4 is integer division, so the value is already truncated
            // before Mathf.Floor sees it.
            experienceDifference = (int)Mathf.Floor(currentExperienceNeed / 4);
            m_nextLevelExperience[level - 1] = experienceDifference;
        }
	}

    // --------------------------------------------
    // GetNextLevelExperience
    // --------------------------------------------
    public static int GetNextLevelExperience(int currentLevel)
    {
        // Levels 1 to 98 read the table. Level 0, negative levels and levels of MAX_LEVEL or more
        // all give 0.
        if (!HasReachedMaxLevel(currentLevel) && currentLevel > 0)
        {
            return m_nextLevelExperience[currentLevel - 1];
        }

        return 0;
    }

	// --------------------------------------------
	// HasReachedMaxLevel
	// --------------------------------------------
	public static bool HasReachedMaxLevel (int currentLevel)
	{
		return currentLevel >= MAX_LEVEL;
	}

	/**
	* Get the skill value for a particular level.
	*
	* @param id - The skill ID.
	* @param level - The level.
	* @return - The skill value.
	*/
	public static float GetSkillValue (string id, int level)
	{
		GameDataAssets assetData;
		SkillDef skill;
				
		assetData = GameData.GetInstance().GetAssetsData();
		skill = assetData.GetSkillAssetByID(id);
		
		// An ID with no skill asset has the value 0 at every level.
		if (skill != null)
			return skill.GetValue(level);
		
		return 0;
	}

	/**
	* Get the current skill value.
	*
	* @param id - The skill ID.
	* @return - The value.
	*/
	public static float GetSkillValue (string id)
	{
		GameDataPlayer playerData;
		int upgradeLevel;
		
		// Upgrade Level //
		playerData = GameData.GetInstance().GetPlayerData();
		// The level comes from saved player data. The two-argument overload then reads the asset's
		// value for that level.
		upgradeLevel = playerData.GetSkillLevel(id);
		
		// Return value //
		return GetSkillValue(id, upgradeLevel);
	}

	public static int GetSkillCost (SkillDef skill)
	{
        GameDataPlayer playerData;

        playerData = GameData.GetInstance().GetPlayerData();

        int upgradeLevel = 0;

        // A skill the player does not own is priced at level 0.
        if (playerData.HasSkill(skill.ID))
        {
            upgradeLevel = playerData.GetSkillLevel(skill.ID);
        }

        int cost = skill.GetCost(upgradeLevel);

        if (playerData.HasSkill(ID_SKILL_BARGAIN))
        {
            float upgradeValue = GetSkillValue(ID_SKILL_BARGAIN);

            // Bargain subtracts its value as a percentage of the cost, and the int cast truncates
            // the discount. For example, a cost of 250 with a Bargain value of 15 loses 37 rather
            // than 37.5, leaving 213.
            cost -= (int)(upgradeValue * cost / 100.0f);
        }

        return cost;
	}
}
