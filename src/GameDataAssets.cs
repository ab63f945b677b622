/*
 * Loads skill, level and weapon definitions from the Resources folders "Skills", "Levels" and
 * "Weapons" into three lists, then answers lookups over them. LoadAllAssets must run first. Until
 * it does, every lookup returns null and every count is zero. Lookups scan a list from front to
 * back, so the first entry with a matching ID wins and an unknown ID gives null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataAssets
{
    /// <summary>
    /// Set after the first LoadAllAssets so that later calls do not append the same assets to the
    /// lists a second time.
    /// </summary>
    private bool m_isAllAssetsLoaded = false;

    private List<SkillDef> m_skillAssets = new List<SkillDef>();
    private List<LevelDef> m_levelAssets = new List<LevelDef>();
    private List<WeaponDef> m_weaponAssets = new List<WeaponDef>();

    public GameDataAssets()
    {
    }

    //Load any data from assets we have in the project
    public void LoadAllAssets()
    {
        if (m_isAllAssetsLoaded == false)
        {
            LoadSkillAssets();
            LoadLevelAssets();
            LoadWeaponAssets();
        }

        m_isAllAssetsLoaded = true;
    }

    //Skills
    //------
    public SkillDef GetSkillAssetByID(string id)
    {
        for (int i = 0; i < m_skillAssets.Count; ++i)
        {
            if (m_skillAssets[i].ID == id)
            {
                return m_skillAssets[i];
            }
        }

        return null;
    }

    public SkillDef GetSkillAssetByIndex(int index)
    {
        // There is no bounds check, so an index outside 0 to GetSkillAssetsCount() - 1 throws from
        // the list indexer.
        return m_skillAssets[index];
    }

    //Level Assets
    //------
    public LevelDef GetLevelDef(string levelId)
    {
        for (int i = 0; i < m_levelAssets.Count; ++i)
        {
            if (m_levelAssets[i].GetID() == levelId)
            {
                return m_levelAssets[i];
            }
        }
        return null;
    }

    //Weapon Assets
    //------
    public WeaponDef GetWeaponAsset(string id)
    {
        for (int i = 0; i < m_weaponAssets.Count; ++i)
        {
            if (m_weaponAssets[i].ID == id)
            {
                return m_weaponAssets[i];
            }
        }

        return null;
    }

    public int GetWeaponsCount()
    {
        return m_weaponAssets.Count;
    }

    public WeaponDef[] GetWeapons()
    {
        // A new array is returned, so callers can reorder or clear it without touching the stored
        // list; the WeaponDef objects themselves are shared.
        WeaponDef[] copy = new WeaponDef[m_weaponAssets.Count];
        m_weaponAssets.CopyTo(copy);
        return copy;
    }

    //Loading Functions
    //-----------------

    //Skills
    //------
    void LoadSkillAssets()
    {
        // LoadAll is given the type filter, so each returned object is a SkillDef and the cast
        // below holds; an empty folder adds nothing.
        Object[] loadedObjs = Resources.LoadAll("Skills", typeof(SkillDef));

        for (int i = 0; i < loadedObjs.Length; ++i)
        {
            m_skillAssets.Add((SkillDef)loadedObjs[i]);
        }
    }

    //Level Asset Loading
    //------
    void LoadLevelAssets()
    {
        System.Object[] loadedObjs = Resources.LoadAll("Levels", typeof(LevelDef));

        for (int i = 0; i < loadedObjs.Length; ++i)
        {
            m_levelAssets.Add((LevelDef)loadedObjs[i]);
        }
    }

    //Weapon Asset Loading
    //------
    void LoadWeaponAssets()
    {
        System.Object[] loadedObjs = Resources.LoadAll("Weapons", typeof(WeaponDef));

        for (int i = 0; i < loadedObjs.Length; ++i)
        {
            m_weaponAssets.Add((WeaponDef)loadedObjs[i]);
        }
    }

    //GETTERS
    public int GetSkillAssetsCount()
    {
        return m_skillAssets.Count;
    }

}
