/*
 * Tracks star progress for each level of a fixed level table, plus a current world name and a
 * camera position. It moves that state between an SGSaveFile, a JSON cloud object and the callers
 * that unlock levels and award stars. Each level ID maps to a LevelData holding one int per
 * sublevel: -1 means locked, 0 unlocked, and 1 to 3 the best star count earned. The outer methods
 * look the ID up and forward to LevelData, treating unknown IDs as locked, not completed or worth
 * zero stars. Load must read every level before its version-gated conversion passes run, because
 * those passes read the freshly loaded completion state to grant stars or unlocks on follow-up
 * levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDataLevel
{
    #region Class LevelData

    /// <summary>
    /// Progress for one level ID, kept as an array with one slot per sublevel. Callers pass 1-based
    /// sublevel numbers, and every accessor subtracts one before indexing. Out-of-range numbers are
    /// ignored by the setters and read as locked by the getters.
    /// </summary>
    public class LevelData
    {
        /// <summary>
        /// Slot values form one ordered scale, so "greater than" comparisons work across all of
        /// them: LOCKED (-1) &lt; UNLOCKED (0) &lt; STAR1 &lt; STAR2 &lt; STAR3. Any slot that is
        /// not -1 counts as unlocked.
        /// </summary>
        public const int LOCKED = -1;
        public const int UNLOCKED = 0;
        public const int STAR1 = 1;
        public const int STAR2 = 2;
        public const int STAR3 = 3;

        /// <summary>
        /// Builds the slot array at the requested length and starts every slot locked. When
        /// isLocked is false, only sublevel 1 is opened. For example, ("S1F1", 3, false) yields [0,
        /// -1, -1].
        /// </summary>
        public LevelData(string id, int sublevelsNumber = 1, bool isLocked = true)
        {
            ID = id;
            // The array length fixes how many sublevels this level has until Load or LoadFromCloud
            // replaces the array. A length of 0 is accepted here, but IsLevelCompleted then
            // indexes slot 0 and throws IndexOutOfRangeException.
            Sublevels = new int[sublevelsNumber];

            // A new int array starts at all zeros, which would read as unlocked, so every slot has
            // to be set to LOCKED first.
            LockLevel();

            if (!isLocked)
            {
                UnlockLevel(1);
            }
        }

        /// <summary>
        /// Used both as the dictionary key in GameDataLevel and inside the save keys, so changing
        /// an ID orphans any progress already saved under the old key.
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// Private, so the only way to change slot values is through the lock, unlock and star
        /// methods below, or by replacing the whole array from a save.
        /// </summary>
        private int[] Sublevels { get; set; }

        /// <summary>
        /// Writes the whole slot array under a key built from the ID. For ID "S1F1" the key is
        /// "GameDataLevel.LevelData.S1F1.Sublevels". Load and LoadFromCloud must build exactly the
        /// same string.
        /// </summary>
        public void Save(SGSaveFile saveFile)
        {
            saveFile.Write<int>(string.Format("GameDataLevel.LevelData.{0}.Sublevels", ID), Sublevels);
        }

        /// <summary>
        /// Stores the same array under the same key format as Save, but into the JSON object used
        /// for cloud saves.
        /// </summary>
        public void SaveCloud(Boomlagoon.JSON.JSONObject cloudSave ) 
        {
            RENNOTIA.Saves.Utilities.AddCollectionToJson(cloudSave, string.Format("GameDataLevel.LevelData.{0}.Sublevels", ID), Sublevels);
        }

        /// <summary>
        /// Whatever ReadArray returns replaces the array outright, length included. A stored array
        /// shorter or longer than three changes how many sublevels this level reports from then on.
        /// The current array is passed as the second argument together with the key.
        /// </summary>
        public void Load(SGSaveFile saveFile)
        {
            Sublevels = saveFile.ReadArray<int>(string.Format("GameDataLevel.LevelData.{0}.Sublevels", ID), Sublevels);
        }

        /// <summary>
        /// Reads the int collection stored under this level's key in the cloud JSON.
        /// </summary>
        public void LoadFromCloud(Boomlagoon.JSON.JSONObject cloudSave)
        {
            int[] data = RENNOTIA.Saves.Utilities.GetCollectionIntFromJson(cloudSave, string.Format("GameDataLevel.LevelData.{0}.Sublevels", ID));

            // A null result leaves the in-memory array untouched, so levels absent from a cloud
            // save keep their current progress instead of being cleared.
            if (data != null)
            {
                Sublevels = data;
            }
        }

        /// <summary>
        /// Relocks every sublevel and drops all earned stars. Unlike the constructor, it does not
        /// reopen sublevel 1; GameDataLevel.ResetData reopens the first level afterwards.
        /// </summary>
        public void ResetData()
        {
            for (int i = 0; i < Sublevels.Length; i++)
            {
                Sublevels[i] = LOCKED;
            }
        }

        /// <summary>
        /// Sets every slot to LOCKED, discarding any stars. The constructor calls it before the
        /// optional unlock.
        /// </summary>
        public void LockLevel()
        {
            for (int i = 0; i < Sublevels.Length; i++)
            {
                Sublevels[i] = LOCKED;
            }
        }

        /// <summary>
        /// Opens one sublevel, given as a 1-based number, by setting its slot to 0.
        /// </summary>
        public void UnlockLevel(int sublevelIndex = 1)
        {
            // This early return is what protects earned stars. A sublevel holding 2 stars already
            // counts as unlocked, so it is left at 2. Without the check it would be overwritten
            // with 0 and lose its stars.
            if (IsLevelUnlocked(sublevelIndex) == true)
            {
                return;
            }

            // Converts the caller's 1-based number to an array index, for example sublevel 1
            // becomes index 0.
            --sublevelIndex;

            // Out-of-range numbers, such as 0 or 4 on a three-slot level, are ignored silently.
            if (sublevelIndex >= 0 && sublevelIndex < Sublevels.Length)
            {
                Sublevels[sublevelIndex] = UNLOCKED;
            }
        }

        /// <summary>
        /// Returns true when the 1-based sublevel exists and its slot is anything other than -1. A
        /// starred sublevel therefore also reports as unlocked.
        /// </summary>
        public bool IsLevelUnlocked(int sublevelIndex = 1)
        {
            --sublevelIndex;

            // The range check comes first, so the short-circuiting && never indexes outside the
            // array. Numbers 0 or below, and numbers past the length, give false.
            return (sublevelIndex >= 0 && sublevelIndex < Sublevels.Length && Sublevels[sublevelIndex] != LOCKED);
        }

        /// <summary>
        /// Judges completion by sublevel 1 alone: the level counts as completed once that slot
        /// holds at least one star. The other sublevels are not consulted.
        /// </summary>
        public bool IsLevelCompleted()
        {
            // Assumes at least one slot exists; an empty array throws here.
            return Sublevels[0] >= LevelData.STAR1;
        }

        /// <summary>
        /// Records a star count for a 1-based sublevel, keeping only the best result ever seen. For
        /// example, a stored 2 followed by stars = 1 stays 2, while stars = 3 raises it to 3.
        /// </summary>
        public void SetEarnedStars(int sublevelIndex, int stars)
        {
            --sublevelIndex;

            if (sublevelIndex >= 0 && sublevelIndex < Sublevels.Length)
            {
                // Because LOCKED is -1, any stars value of 0 or more also unlocks a locked slot.
                // Setting 3 on a locked sublevel both opens it and fills it, which the conversion
                // passes rely on. The value is stored as given once it exceeds the current one.
                if (stars > Sublevels[sublevelIndex])
                {
                    Sublevels[sublevelIndex] = stars;
                }
            }
        }

        /// <summary>
        /// Returns the raw slot value for a 1-based sublevel, so the result can be -1 for a locked
        /// sublevel, 0 for unlocked with no stars, or a star count.
        /// </summary>
        public int GetEarnedStars(int sublevelIndex = 1)
        {
            --sublevelIndex;

            if (sublevelIndex >= 0 && sublevelIndex < Sublevels.Length)
            {
                return Sublevels[sublevelIndex];
            }

            // Out-of-range sublevel numbers also read as LOCKED (-1). The outer
            // GetLevelEarnedStars instead returns 0 for an unknown level ID.
            return LOCKED;
        }

        /// <summary>
        /// Adds up the stars across all sublevels of this level.
        /// </summary>
        public int GetTotalEarnedStars()
        {
            int totalStars = 0;

            for (int i = 0; i < Sublevels.Length; ++i)
            {
                // Locked slots are skipped so their -1 does not subtract from the total. For
                // example, slots [3, 0, -1] sum to 3.
                if (Sublevels[i] != LOCKED)
                {
                    totalStars += Sublevels[i];
                }
            }
            
            return totalStars;
        }
    }

    #endregion

    /// <summary>
    /// Key of the only level that starts unlocked in the table, and the one that ResetData reopens.
    /// </summary>
    public const string FIRST_LEVEL_ID = "S1F1";

    /// <summary>
    /// World identifiers held in m_currentWorld. Of these, only WORLD_SWAMP has a case in
    /// IsWorldCompleted, and WORLD_FOREST is the default and the reset value.
    /// </summary>
    public const string WORLD_FOREST = "Scene_Forest";
    public const string WORLD_SWAMP = "Scene_Swamp";
    public const string WORLD_ELVENFOREST = "Scene_ElvenForest";
    public const string WORLD_DEADFOREST = "Scene_DeadForest";
    public const string WORLD_INFERNO = "Scene_Inferno";

    /// <summary>
    /// Stored and restored along with the progress but never read by any logic here. It starts as
    /// the default Vector3, which is all zeros.
    /// </summary>
    private Vector3 m_cameraPosition;

    /// <summary>
    /// The full level table, built once per GameDataLevel instance. Every entry gets three
    /// sublevels, and only FIRST_LEVEL_ID starts unlocked. Load only fills in levels listed here,
    /// so a level missing from this table has no saved progress read back. Key order matters to
    /// GetFurthestUnlockedLevel, which walks this dictionary and keeps the last qualifying key.
    /// </summary>
    private Dictionary<string, LevelData> m_levels = new Dictionary<string, LevelData>
    {
        { FIRST_LEVEL_ID, new LevelData("S1F1", 3, false) },

        // Forest 1
        { "S1F1_2", new LevelData("S1F1_2", 3, true) },
        { "S1F2", new LevelData("S1F2", 3, true) },
        { "S1F2_2A", new LevelData("S1F2_2A", 3, true) },
        { "S1F2_2B", new LevelData("S1F2_2B", 3, true) },
        { "S1F3", new LevelData("S1F3", 3, true) },
        { "S1F3_2A", new LevelData("S1F3_2A", 3, true) },
        { "S1F3_2B", new LevelData("S1F3_2B", 3, true) },
        { "S1F3_3A", new LevelData("S1F3_3A", 3, true) },
        { "S1F4A", new LevelData("S1F4A", 3, true) },
        { "S1F4A_2", new LevelData("S1F4A_2", 3, true) },
        { "S1F4B", new LevelData("S1F4B", 3, true) },
        { "S1F5A", new LevelData("S1F5A", 3, true) },
        { "S1F5B", new LevelData("S1F5B", 3, true) },
        { "S1F5B_2A", new LevelData("S1F5B_2A", 3, true) },
        { "S1F5B_2B", new LevelData("S1F5B_2B", 3, true) },
        { "S1F5B_3A", new LevelData("S1F5B_3A", 3, true) },
        { "S1F6A", new LevelData("S1F6A", 3, true) },
        { "S1F6A_2A", new LevelData("S1F6A_2A", 3, true) },
        { "S1F6A_2B", new LevelData("S1F6A_2B", 3, true) },
        { "S1F6B", new LevelData("S1F6B", 3, true) },
        { "S1F6B_2", new LevelData("S1F6B_2", 3, true) },
        { "S1F6C", new LevelData("S1F6C", 3, true) },
        { "S1F7A", new LevelData("S1F7A", 3, true) },
        { "S1F7B", new LevelData("S1F7B", 3, true) },
        { "S1F7B_2", new LevelData("S1F7B_2", 3, true) },
        { "S2S1", new LevelData("S2S1", 3, true) },
        { "S2S1_2", new LevelData("S2S1_2", 3, true) },
        { "S2S2", new LevelData("S2S2", 3, true) },
        { "S2S2_2A", new LevelData("S2S2_2A", 3, true) },
        { "S2S2_2B", new LevelData("S2S2_2B", 3, true) },
        { "S2S3A", new LevelData("S2S3A", 3, true) },
        { "S2S3A_2", new LevelData("S2S3A_2", 3, true) },
        { "S2S3B", new LevelData("S2S3B", 3, true) },
        { "S2S3B_2", new LevelData("S2S3B_2", 3, true) },
        { "S2S4A", new LevelData("S2S4A", 3, true) },
        { "S2S4A_2A", new LevelData("S2S4A_2A", 3, true) },
        { "S2S4A_2B", new LevelData("S2S4A_2B", 3, true) },
        { "S2S4A_3", new LevelData("S2S4A_3", 3, true) },
        { "S2S4B", new LevelData("S2S4B", 3, true) },
        { "S2S4B_2", new LevelData("S2S4B_2", 3, true) },
        { "S2S5A", new LevelData("S2S5A", 3, true) },
        { "S2S5A_2", new LevelData("S2S5A_2", 3, true) },
        { "S2S5B", new LevelData("S2S5B", 3, true) },
        { "S2S6A", new LevelData("S2S6A", 3, true) },
        { "S2S6A_2A", new LevelData("S2S6A_2A", 3, true) },
        { "S2S6A_2B", new LevelData("S2S6A_2B", 3, true) },
        { "S2S6B", new LevelData("S2S6B", 3, true) },
        { "S2S6B_2A", new LevelData("S2S6B_2A", 3, true) },
        { "S2S6B_2B", new LevelData("S2S6B_2B", 3, true) },
        { "S2S7", new LevelData("S2S7", 3, true) },
        { "S2S7_2", new LevelData("S2S7_2", 3, true) },
        { "S2S8", new LevelData("S2S8", 3, true) },

        // Elven Forest
        { "S4EF1", new LevelData("S4EF1", 3, true) },
        { "S4EF1_2", new LevelData("S4EF1_2", 3, true) },
        { "S4EF2A", new LevelData("S4EF2A", 3, true) },
        { "S4EF2A_2A", new LevelData("S4EF2A_2A", 3, true) },
        { "S4EF2A_2B", new LevelData("S4EF2A_2B", 3, true) },
        { "S4EF2B", new LevelData("S4EF2B", 3, true) },
        { "S4EF2B_2A", new LevelData("S4EF2B_2A", 3, true) },
        { "S4EF2B_2B", new LevelData("S4EF2B_2B", 3, true) },
        { "S4EF3A", new LevelData("S4EF3A", 3, true) },
        { "S4EF3A_2", new LevelData("S4EF3A_2", 3, true) },
        { "S4EF3B", new LevelData("S4EF3B", 3, true) },
        { "S4EF3B_2", new LevelData("S4EF3B_2", 3, true) },
        { "S4EF4", new LevelData("S4EF4", 3, true) },
        { "S4EF4_2", new LevelData("S4EF4_2", 3, true) },
        { "S4EF5A", new LevelData("S4EF5A", 3, true) },
        { "S4EF5B", new LevelData("S4EF5B", 3, true) },
        { "S4EF5B_2A", new LevelData("S4EF5B_2A", 3, true) },
        { "S4EF5B_2B", new LevelData("S4EF5B_2B", 3, true) },
        { "S4EF6A", new LevelData("S4EF6A", 3, true) },
        { "S4EF6B", new LevelData("S4EF6B", 3, true) },
        { "S4EF6B_2", new LevelData("S4EF6B_2", 3, true) },
        { "S4EF7A", new LevelData("S4EF7A", 3, true) },
        { "S4EF7A_2", new LevelData("S4EF7A_2", 3, true) },
        { "S4EF7A_3", new LevelData("S4EF7A_3", 3, true) },
        { "S4EF7B", new LevelData("S4EF7B", 3, true) },
        { "S4EF8A", new LevelData("S4EF8A", 3, true) },
        { "S4EF8A_2", new LevelData("S4EF8A_2", 3, true) },
        { "S4EF8B", new LevelData("S4EF8B", 3, true) },
        { "S4EF8B_2", new LevelData("S4EF8B_2", 3, true) },
        { "S4EF8B_3", new LevelData("S4EF8B_3", 3, true) },
        { "S4EF9A", new LevelData("S4EF9A", 3, true) },
        { "S4EF9A_2", new LevelData("S4EF9A_2", 3, true) },
        { "S4EF9B", new LevelData("S4EF9B", 3, true) },
        { "S4EF10", new LevelData("S4EF10", 3, true) },
        { "S4EF10_2", new LevelData("S4EF10_2", 3, true) },
        { "S4EF11", new LevelData("S4EF11", 3, true) },

        { "S5DF1", new LevelData("S5DF1", 3, true) },
        { "S5DF1_2A", new LevelData("S5DF1_2A", 3, true) },
        { "S5DF1_2B", new LevelData("S5DF1_2B", 3, true) },
        { "S5DF2A", new LevelData("S5DF2A", 3, true) },
        { "S5DF2A_2A", new LevelData("S5DF2A_2A", 3, true) },
        { "S5DF2A_2B", new LevelData("S5DF2A_2B", 3, true) },
        { "S5DF2B", new LevelData("S5DF2B", 3, true) },
        { "S5DF2B_2A", new LevelData("S5DF2B_2A", 3, true) },
        { "S5DF2B_2B", new LevelData("S5DF2B_2B", 3, true) },
        { "S5DF3A", new LevelData("S5DF3A", 3, true) },
        { "S5DF3A_2", new LevelData("S5DF3A_2", 3, true) },
        { "S5DF3B", new LevelData("S5DF3B", 3, true) },
        { "S5DF3B_2", new LevelData("S5DF3B_2", 3, true) },
        { "S5DF4A", new LevelData("S5DF4A", 3, true) },
        { "S5DF4A_2", new LevelData("S5DF4A_2", 3, true) },
        { "S5DF4B", new LevelData("S5DF4B", 3, true) },
        { "S5DF4B_2", new LevelData("S5DF4B_2", 3, true) },
        { "S5DF5A", new LevelData("S5DF5A", 3, true) },
        { "S5DF5A_2", new LevelData("S5DF5A_2", 3, true) },
        { "S5DF5B", new LevelData("S5DF5B", 3, true) },
        { "S5DF5B_2A", new LevelData("S5DF5B_2A", 3, true) },
        { "S5DF5B_2B", new LevelData("S5DF5B_2B", 3, true) },
        { "S5DF6A", new LevelData("S5DF6A", 3, true) },
        { "S5DF6B", new LevelData("S5DF6B", 3, true) },
        { "S5DF7", new LevelData("S5DF7", 3, true) },
        { "S5DF7_2", new LevelData("S5DF7_2", 3, true) },
        { "S5DF8", new LevelData("S5DF8", 3, true) },
        { "S5DF8_2", new LevelData("S5DF8_2", 3, true) },
        { "S5DF8_3", new LevelData("S5DF8_3", 3, true) },
        { "S5DF9", new LevelData("S5DF9", 3, true) },
        { "S5DF9_2", new LevelData("S5DF9_2", 3, true) },
        { "S5DF10", new LevelData("S5DF10", 3, true) },

        // Inferno
        { "S6I1", new LevelData("S6I1", 3, true) },
        { "S6I1_2A", new LevelData("S6I1_2A", 3, true) },
        { "S6I1_2B", new LevelData("S6I1_2B", 3, true) },
        { "S6I2", new LevelData("S6I2", 3, true) },
        { "S6I2_2A", new LevelData("S6I2_2A", 3, true) },
        { "S6I2_2B", new LevelData("S6I2_2B", 3, true) },
        { "S6I3", new LevelData("S6I3", 3, true) },
        { "S6I3_2", new LevelData("S6I3_2", 3, true) },
        { "S6I4", new LevelData("S6I4", 3, true) },
        { "S6I4_2A", new LevelData("S6I4_2A", 3, true) },
        { "S6I4_2B", new LevelData("S6I4_2B", 3, true) },
        { "S6I5A", new LevelData("S6I5A", 3, true) },
        { "S6I5A_2A", new LevelData("S6I5A_2A", 3, true) },
        { "S6I5A_2B", new LevelData("S6I5A_2B", 3, true) },
        { "S6I5B", new LevelData("S6I5B", 3, true) },
        { "S6I5B_2", new LevelData("S6I5B_2", 3, true) },
        { "S6I6A", new LevelData("S6I6A", 3, true) },
        { "S6I6A_2", new LevelData("S6I6A_2", 3, true) },
        { "S6I6A_3", new LevelData("S6I6A_3", 3, true) },
        { "S6I6B", new LevelData("S6I6B", 3, true) },
        { "S6I6B_2", new LevelData("S6I6B_2", 3, true) },
        { "S6I6B_3", new LevelData("S6I6B_3", 3, true) },
        { "S6I7A", new LevelData("S6I7A", 3, true) },
        { "S6I7B", new LevelData("S6I7B", 3, true) },
        { "S6I8", new LevelData("S6I8", 3, true) },
        { "S6I8_2", new LevelData("S6I8_2", 3, true) },
        { "S6I8_3", new LevelData("S6I8_3", 3, true) },
        { "S6I9", new LevelData("S6I9", 3, true) },
        { "S6I10", new LevelData("S6I10", 3, true) },
        { "S6I10_2", new LevelData("S6I10_2", 3, true) },
        { "S6I10_3", new LevelData("S6I10_3", 3, true) },
        { "S6I11", new LevelData("S6I11", 3, true) },
        { "S6I12", new LevelData("S6I12", 3, true) },
    };

    /// <summary>
    /// World name, persisted with the levels. It falls back to WORLD_FOREST when a save has no
    /// stored value, since that default is what Load and LoadFromCloud pass when reading.
    /// </summary>
    private string m_currentWorld = WORLD_FOREST;

    /// <summary>
    /// Writes every level, then the world name and camera position, to the local save file. When a
    /// cloud object is supplied, it also writes the same data into it, so callers can update both
    /// targets in one call.
    /// </summary>
    public void Save(SGSaveFile saveFile, Boomlagoon.JSON.JSONObject cloudSave = null)
    {
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {
            m_levels[level.Key].Save(saveFile);
        }

        saveFile.Write<string>("GameDataLevel.CurrentWorld", m_currentWorld);
        saveFile.Write<Vector3>("GameDataLevel.CameraPosition", m_cameraPosition);

        // With a null cloudSave only the local file is written.
        if(cloudSave != null) {
            SaveCloud(cloudSave);
        }
    }

    /// <summary>
    /// Cloud counterpart of Save. It uses the same key strings, so local and cloud data line up key
    /// for key.
    /// </summary>
    public void SaveCloud(Boomlagoon.JSON.JSONObject cloudSave) 
    {
        foreach (KeyValuePair<string, LevelData> level in m_levels) 
        {
            m_levels[level.Key].SaveCloud(cloudSave);
        }

        RENNOTIA.Saves.Utilities.AddToJson(cloudSave, "GameDataLevel.CurrentWorld", m_currentWorld);
        RENNOTIA.Saves.Utilities.AddVector3ToJson(cloudSave, "GameDataLevel.CameraPosition", m_cameraPosition);
    }

    /// <summary>
    /// Reads each level from the save file, then patches older save data, then restores the world
    /// name and camera position.
    /// </summary>
    public void Load(SGSaveFile saveFile)
    {
        // Per-level loading has to finish first, because the conversion passes below read
        // IsLevelCompleted on the loaded data.
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {
            m_levels[level.Key].Load(saveFile);
        }

        // The version checks are cumulative rather than exclusive. Data at version 7 runs all
        // three passes, version 8 runs the Dead Forest and Inferno passes, and version 10 or
        // higher runs none.
        if (GameData.GameDataVersion < 8)
        {
            ConvertOldElvenForestLevels();
        }

        if (GameData.GameDataVersion < 9)
        {
            ConvertOldDeadForestLevels();
        }

        if (GameData.GameDataVersion < 10)
        {
            ConvertOldInfernoLevels();
        }

        // The current values are passed as the second argument, so the defaults set at
        // construction are what is offered when nothing was stored.
        m_currentWorld = saveFile.Read<string>("GameDataLevel.CurrentWorld", m_currentWorld);
        m_cameraPosition = saveFile.Read<Vector3>("GameDataLevel.CameraPosition", m_cameraPosition);
    }

    /// <summary>
    /// Restores levels, world and camera from a cloud JSON object. Unlike Load, it runs no version
    /// conversion, so cloud data is taken as it was stored.
    /// </summary>
    public void LoadFromCloud(Boomlagoon.JSON.JSONObject cloudSave)
    {
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {
            m_levels[level.Key].LoadFromCloud(cloudSave);
        }
        
        // The current world and camera values are passed to the JSON reads as the second argument.
        m_currentWorld = RENNOTIA.Saves.Utilities.GetStringFromJson(cloudSave, "GameDataLevel.CurrentWorld", m_currentWorld);
        m_cameraPosition = RENNOTIA.Saves.Utilities.GetVector3FromJson(cloudSave, "GameDataLevel.CameraPosition", m_cameraPosition);
    }

    /// <summary>
    /// Returns all progress to a new-game state: every sublevel of every level is locked and the
    /// world goes back to WORLD_FOREST. The camera position is left unchanged.
    /// </summary>
    public void ResetData()
    {
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {
            m_levels[level.Key].ResetData();
        }
            
        // Reopens sublevel 1 of the first level after the loop locked it, matching the state of a
        // newly built table.
        m_levels[FIRST_LEVEL_ID].UnlockLevel();
        m_currentWorld = WORLD_FOREST;
    }

    /// <summary>
    /// Opens one sublevel of one level by ID. An unknown ID or an already unlocked sublevel leaves
    /// everything unchanged, and stars on an open sublevel are kept.
    /// </summary>
    public void UnlockLevel(string levelID, int sublevelIndex = 1)
    {
        // For an ID not in the table, IsLevelUnlocked returns false, so execution reaches the
        // ContainsKey guard below, which then skips it.
        if (IsLevelUnlocked(levelID, sublevelIndex) == true)
        {
            return;
        }

        // The guard avoids the KeyNotFoundException the indexer would throw for an unknown ID.
        if (m_levels.ContainsKey(levelID))
        {
            m_levels[levelID].UnlockLevel(sublevelIndex);
        }
    }

    /// <summary>
    /// Opens sublevel 1 of each listed ID in order. Unknown IDs are skipped by the single-ID
    /// overload, and duplicates are harmless because an open sublevel is left alone.
    /// </summary>
    public void UnlockLevel(string[] levelID)
    {
        for (int i = 0; i < levelID.Length; ++i)
        {
            UnlockLevel(levelID[i]);
        }
    }

    /// <summary>
    /// Opens only sublevel 1 of every level. Sublevels 2 and 3 keep their current state, and any
    /// stars already earned on sublevel 1 are preserved.
    /// </summary>
    public void UnlockAllLevels()
    {
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {
            m_levels[level.Key].UnlockLevel();
        }
    }

    /// <summary>
    /// False for an unknown ID or an out-of-range sublevel number. Sublevel numbers are 1-based, as
    /// in LevelData.
    /// </summary>
    public bool IsLevelUnlocked(string levelID, int subLevelIndex = 1)
    {
        return m_levels.ContainsKey(levelID) && m_levels[levelID].IsLevelUnlocked(subLevelIndex);
    }
    
    /// <summary>
    /// Records stars for a sublevel of a known level, raising the stored value only if the new
    /// count is higher. The argument order here is (levelID, stars, sublevel), while
    /// LevelData.SetEarnedStars takes (sublevel, stars), so the values are swapped when forwarded.
    /// </summary>
    public void SetLevelCompleted(string levelID, int starsAmount = LevelData.STAR1, int sublevelIndex = 1)
    {
        if (m_levels.ContainsKey(levelID))
        {            
            // Since SetEarnedStars also unlocks a locked slot, completing a sublevel never
            // requires a separate UnlockLevel call.
            m_levels[levelID].SetEarnedStars(sublevelIndex, starsAmount);
        }
    }

    /// <summary>
    /// Sets 3 stars on sublevels 1 to 3 of a known level, which also unlocks each of them. On a
    /// level with fewer sublevels, the extra numbers are ignored by the bounds check in
    /// SetEarnedStars.
    /// </summary>
    public void SetLevelCompletedWithMaxStars(string levelID)
    {
        if (m_levels.ContainsKey(levelID))
        {
            m_levels[levelID].SetEarnedStars(1, 3);
            m_levels[levelID].SetEarnedStars(2, 3);
            m_levels[levelID].SetEarnedStars(3, 3);
        }
    }

    /// <summary>
    /// Completion here means sublevel 1 has at least one star. An unknown ID yields false.
    /// </summary>
    public bool IsLevelCompleted(string levelID)
    {
        return m_levels.ContainsKey(levelID) && m_levels[levelID].IsLevelCompleted();
    }

    /// <summary>
    /// Only WORLD_SWAMP is evaluated; any other world string falls through to false. For the swamp,
    /// every table key containing "S2" must be completed, and at least 27 of them must have been
    /// seen.
    /// </summary>
    public bool IsWorldCompleted(string world)
    {
        if(world == WORLD_SWAMP)
        {
            int countLevels = 0;
            // Counts matching levels while scanning. The first matching level that is not
            // completed ends the scan with false right away.
            foreach( KeyValuePair<string, LevelData> level in m_levels ) 
			{
                // A substring test, not a prefix test. In the current table only the "S2S" keys
                // contain "S2"; for example "S1F2" and "S4EF2A" do not.
                if(level.Key.Contains("S2"))
                {
                    if(level.Value.IsLevelCompleted()) 
                        countLevels++;
                    else
                        return false;
                }
            }

            // The table holds exactly 27 "S2S" keys, from S2S1 through S2S8 with their variants.
            // With every one completed, the count reaches 27 and the method returns true.
            if(countLevels >= 27) 
                return true;
        }

        // Also reached when the swamp count falls below 27, which cannot happen while the table
        // keeps its 27 swamp keys, since any uncompleted key returns false earlier.
        return false;
    }

    /// <summary>
    /// Returns the slot value for one sublevel: -1 when it is locked or out of range, 0 when open
    /// with no stars, otherwise the star count. An unknown level ID gives 0, not -1.
    /// </summary>
    public int GetLevelEarnedStars(string levelID, int sublevelIndex = 1)
    {
        if (m_levels.ContainsKey(levelID))
        {
            return m_levels[levelID].GetEarnedStars(sublevelIndex);
        }

        return 0;
    }

    /// <summary>
    /// Sum of stars across all sublevels of a level, with locked slots ignored. An unknown ID gives
    /// 0.
    /// </summary>
    public int GetLevelTotalEarnedStars(string levelID)
    {
        if (m_levels.ContainsKey(levelID))
        {
            return m_levels[levelID].GetTotalEarnedStars();
        }

        return 0;
    }

    /// <summary>
    /// Walks the level table in its enumeration order and keeps the last key whose sublevel 1 is
    /// unlocked, subject to the restriction rules below. It then resolves that key to a LevelDef
    /// through the assets data. It returns null when no level in the table is unlocked.
    /// </summary>
    public LevelDef GetFurthestUnlockedLevel()
    {
        string maxlevel = null;
        // 0 lets every unlocked key update the result. It becomes 1 on reaching an unlocked "S2S2"
        // and 2 on reaching an unlocked "S3D2", and it is never reset during the loop, so it
        // applies to all later keys.
        int restriction = 0;

        // The answer depends on enumeration order. With restriction 0, the last unlocked key in
        // iteration order wins. For example, if S1F1, S1F1_2 and S1F2 are the only unlocked keys,
        // the result is S1F2.
        foreach (KeyValuePair<string, LevelData> level in m_levels)
        {       
        	// Only sublevel 1 is checked, so a level counts as reached once its first sublevel is
        	// open.
        	if(IsLevelUnlocked(level.Key)) 
        	{
	        	// These exact-match checks run before the filter below, so the key that sets a
	        	// restriction is itself filtered under that new restriction.
	        	if(level.Key == "S2S2") 
	        	{
	        		restriction = 1;
	        	}
	        	else if(level.Key == "S3D2") 
	        	{
	        		restriction = 2;
	        	}

	        	// Once a restriction is set, a key updates the result only if it belongs to the
	        	// matching group or to neither group.
	        	if(restriction > 0) 
	        	{
		        	// With restriction 1, an "S2S" key qualifies, and so does any key containing
		        	// neither "S2S" nor "S3D". An unlocked "S4EF1" after "S2S2" still becomes the
		        	// result, while a key containing "S3D" would be skipped.
		        	if(restriction == 1 && level.Key.Contains("S2S")) 
		        	{
		        		maxlevel = level.Key;
		        	}
		        	else if(restriction == 2 && level.Key.Contains("S3D")) 
		        	{
		        		maxlevel = level.Key;
		        	}
		        	else if(!level.Key.Contains("S2S") && !level.Key.Contains("S3D")) 
		        	{
		        		// Shared fallback for both restrictions. Under restriction 2 this is the
		        		// only way a non-"S3D" key can qualify, so "S2S" keys are then skipped.
		        		maxlevel = level.Key;
		        	}
		        }
		        else 
		        {
	        		// No restriction yet, so any unlocked key replaces the current result.
	        		maxlevel = level.Key;
	        	}
	        }
        }

        // A null result means no table entry had sublevel 1 unlocked.
        if (!string.IsNullOrEmpty(maxlevel))
        {
            // Converts the chosen level ID into a LevelDef through the shared GameData instance.
            return GameData.GetInstance().GetAssetsData().GetLevelDef(maxlevel);
        }

        return null;
    }

    /// <summary>
    /// Returns the stored world name without checking it against the WORLD_ constants.
    /// </summary>
    public string GetCurrentWorldID()
    {
        return m_currentWorld;
    }

    /// <summary>
    /// Accepts any string; nothing here checks it against the WORLD_ constants. The value is
    /// written out on the next Save or SaveCloud.
    /// </summary>
    public void SetCurrentWorldID(string worldID)
    {
        m_currentWorld = worldID;
    }

    /// <summary>
    /// Stores the position for the next Save or SaveCloud; nothing in this class reads it
    /// otherwise.
    /// </summary>
    public void SetCameraPosition(Vector3 cameraPosition)
    {
        m_cameraPosition = cameraPosition;
    }

    public Vector3 GetCameraPosition()
    {
        return m_cameraPosition;
    }

    /// <summary>
    /// Translates an older progress map, from level ID to an int value, into the sublevel layout of
    /// the current table. For each recognised ID, the value picks one branch: 2 opens the follow-up
    /// levels, 3 also fills their sublevel 1 with 3 stars and opens the next main levels, and 4 or
    /// more, in most cases, fills the follow-ups without opening the next ones. IDs not named here,
    /// and values outside the branches, change nothing.
    /// </summary>
    private void ConvertOldLevels(Dictionary<string, int> oldLevels)
    {
        // Iterates over a copied key list. Only LevelData objects inside m_levels are changed,
        // never oldLevels itself.
        List<string> oldLevelKeys = new List<string>(oldLevels.Keys);

        foreach (string oldLevel in oldLevelKeys)
        {
            // Each branch targets fixed table keys through the indexer, so each target ID must
            // exist in m_levels or a KeyNotFoundException is thrown.
            if (oldLevel == GameDataLevel.FIRST_LEVEL_ID)
            {
                // Example: old value 2 for the first level opens S1F1_2 sublevel 1 as [0, -1, -1]
                // and nothing else.
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F1_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    // SetEarnedStars with 3 both unlocks and fills sublevel 1, so no separate
                    // UnlockLevel call is needed for these follow-ups.
                    m_levels["S1F1_2"].SetEarnedStars(1, 3);
                    m_levels["S1F2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    // For 4 or more, the follow-up is filled with 3 stars, but S1F2 is not opened
                    // by this branch.
                    m_levels["S1F1_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F2")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F2_2A"].UnlockLevel();
                    m_levels["S1F2_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F2_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F2_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S1F2_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F2_2B"].SetEarnedStars(1, 3);                    
                }
            }
            else if (oldLevel == "S1F3")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F3_2A"].UnlockLevel();
                    m_levels["S1F3_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F3_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F3_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F3_3A"].UnlockLevel();
                    m_levels["S1F4A"].UnlockLevel();
                    m_levels["S1F4B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S1F3_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F3_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F3_3A"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F4A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F4A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F4A_2"].SetEarnedStars(1, 3);
                    m_levels["S1F5A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S1F4A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F4B")
            {
                // Levels that have no follow-up variants only open the next level, and only for
                // values 2 or 3. Values of 4 or more leave the table unchanged for them.
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F5B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S1F5A")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F6A"].UnlockLevel();
                }
            }
            else if (oldLevel == "S1F5B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F5B_2A"].UnlockLevel();
                    m_levels["S1F5B_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F5B_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F5B_3A"].UnlockLevel();
                    m_levels["S1F6B"].UnlockLevel();
                    m_levels["S1F6C"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 4)
                {
                    // This branch, and the ones for S1F6A, S1F6B and S1F7B, match exactly 4 rather
                    // than 4 or more, so a value of 5 changes nothing for these levels.
                    m_levels["S1F5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F5B_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F5B_3A"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F6A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F6A_2A"].UnlockLevel();
                    m_levels["S1F6A_2B"].UnlockLevel();               
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F6A_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F6A_2B"].SetEarnedStars(1, 3);
                    m_levels["S1F7A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 4)
                {
                    m_levels["S1F6A_2A"].SetEarnedStars(1, 3);
                    m_levels["S1F6A_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F6B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S1F6B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F6B_2"].SetEarnedStars(1, 3);
                    m_levels["S1F7A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 4)
                {
                    m_levels["S1F6B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S1F6C")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S1F7B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S1F7B")
            {
                // Only the exact value 4 does anything for this level, opening S1F7B_2. Values 2
                // and 3 change nothing.
                if (oldLevels[oldLevel] == 4)
                {
                    m_levels["S1F7B_2"].UnlockLevel();
                }
            }
            else if (oldLevel == "S2S1")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S1_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S1_2"].SetEarnedStars(1, 3);
                    m_levels["S2S2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S1_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S2")
            {                
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S2_2A"].UnlockLevel();
                    m_levels["S2S2_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S2_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S2_2B"].SetEarnedStars(1, 3);
                    m_levels["S2S3A"].UnlockLevel();
                    m_levels["S2S3B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S2_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S2_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S3A")
            {
                // For value 2, this branch opens S2S4A as well as S2S3A_2, the same as value 3
                // does. The two values differ only in whether S2S3A_2 also receives 3 stars.
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S3A_2"].UnlockLevel();
                    m_levels["S2S4A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S3A_2"].SetEarnedStars(1, 3);
                    m_levels["S2S4A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S3A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S3B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S3B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S3B_2"].SetEarnedStars(1, 3);
                    m_levels["S2S4B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S3B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S4A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S4A_2A"].UnlockLevel();
                    m_levels["S2S4A_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S4A_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_2B"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S4A_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_2B"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_3"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S4B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S4B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S4B_2"].SetEarnedStars(1, 3);
                    m_levels["S2S5B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S4B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S5A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S5A_2"].UnlockLevel();
                    m_levels["S2S6A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S5A_2"].SetEarnedStars(1, 3);
                    m_levels["S2S6A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S5A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S5B")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S6B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S2S6A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S6A_2A"].UnlockLevel();
                    m_levels["S2S6A_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S6A_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S6A_2B"].SetEarnedStars(1, 3);
                    m_levels["S2S7"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S6A_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S6A_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S6B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S6B_2A"].UnlockLevel();
                    m_levels["S2S6B_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S6B_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S6B_2B"].SetEarnedStars(1, 3);
                    m_levels["S2S7"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S6B_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S6B_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S2S7")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S2S7_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S2S7_2"].SetEarnedStars(1, 3);
                    m_levels["S2S8"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S2S7_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S4EF1")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF1_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF1_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF2A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF1_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S4EF2A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF2A_2A"].UnlockLevel();
                    m_levels["S4EF2A_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF2A_2A"].SetEarnedStars(1, 3);
                    // Here the two follow-ups are treated differently: the A variant gets 3 stars,
                    // while the B variant is only opened, so it keeps whatever stars it already
                    // had.
                    m_levels["S4EF2A_2B"].UnlockLevel();
                    m_levels["S4EF3A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF2A_2A"].SetEarnedStars(1, 3);
                    m_levels["S4EF2A_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF3A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF3A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF3A_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF4"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF3A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S4EF4")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF4_2"].UnlockLevel();
                    m_levels["S4EF5B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF4_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF5A"].UnlockLevel();
                    m_levels["S4EF5B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF4_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S4EF5A")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF6A"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF5B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF5B_2A"].UnlockLevel();
                    m_levels["S4EF5B_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S4EF5B_2B"].UnlockLevel();
                    m_levels["S4EF6B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S4EF5B_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF6A")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF7A"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF6B")
            {
                // Values 2 and 3 share one branch that opens both the follow-up and the next
                // level. For 4 or more, only the follow-up is opened.
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF6B_2"].UnlockLevel();
                    m_levels["S4EF7B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF6B_2"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF7A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF7A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF7A_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF7A_3"].UnlockLevel();
                    m_levels["S4EF8A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF7A_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF7A_3"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF7B")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF8B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF8A")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF8A_2"].UnlockLevel();
                    m_levels["S4EF9A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF8A_2"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF8B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF8B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF8B_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF8B_3"].UnlockLevel();
                    m_levels["S4EF9B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF8B_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF8B_3"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF9A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF9A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF9A_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF10"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF9A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S4EF9B")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF10"].UnlockLevel();
                }
            }
            else if (oldLevel == "S4EF10")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S4EF10_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S4EF10_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF11"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S4EF10_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF1")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF1_2A"].UnlockLevel();
                    m_levels["S5DF1_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF1_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF1_2B"].SetEarnedStars(1, 3);
                    m_levels["S5DF2A"].UnlockLevel();
                    m_levels["S5DF2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF1_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF1_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF2A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF2A_2A"].UnlockLevel();
                    m_levels["S5DF2A_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF2A_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2A_2B"].UnlockLevel();
                    m_levels["S5DF3A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF2A_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2A_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF2B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF2B_2A"].UnlockLevel();
                    m_levels["S5DF2B_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF2B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2B_2B"].UnlockLevel();
                    m_levels["S5DF3B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF2B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2B_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF3A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF3A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF3A_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF4A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF3A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF3B")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF3B_2"].UnlockLevel();
                    m_levels["S5DF4B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF3B_2"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF4A")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF4A_2"].UnlockLevel();
                    m_levels["S5DF5A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF4A_2"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF4B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF4B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF4B_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF5B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF4B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF5A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF5A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF5A_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF6A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF5A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF5B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF5B_2A"].UnlockLevel();
                    m_levels["S5DF5B_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF5B_2B"].UnlockLevel();
                    m_levels["S5DF6B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF5B_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF6A" || oldLevel == "S5DF6B")
            {
                // Two old IDs share one branch. Either one with value 2 or 3 opens S5DF7, and a
                // second match does nothing more because UnlockLevel skips open sublevels.
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF7"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF7")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF7_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF7_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF8"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF7_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S5DF8")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF8_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF8_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF8_3"].UnlockLevel();
                    m_levels["S5DF9"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF8_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF8_3"].UnlockLevel();
                }
            }
            else if (oldLevel == "S5DF9")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S5DF9_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S5DF9_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF10"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S5DF9_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I1")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I1_2A"].UnlockLevel();
                    m_levels["S6I1_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I1_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I1_2B"].UnlockLevel();
                    m_levels["S6I2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I1_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I1_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S6I2")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I2_2A"].UnlockLevel();
                    m_levels["S6I2_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I2_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I2_2B"].UnlockLevel();
                    m_levels["S6I3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I2_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I2_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S6I3")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I3_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I3_2"].SetEarnedStars(1, 3);
                    m_levels["S6I4"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I3_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I4")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I4_2A"].UnlockLevel();
                    m_levels["S6I4_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I4_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I4_2B"].SetEarnedStars(1, 3);
                    m_levels["S6I5A"].UnlockLevel();
                    m_levels["S6I5B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I4_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I4_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I5A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I5A_2A"].UnlockLevel();
                    m_levels["S6I5A_2B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I5A_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I5A_2B"].UnlockLevel();
                    m_levels["S6I6A"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I5A_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I5A_2B"].UnlockLevel();
                }
            }
            else if (oldLevel == "S6I5B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I5B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I5B_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6B"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I5B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I6A")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I6A_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I6A_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6A_3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I6A_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6A_3"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I6B")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I6B_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I6B_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6B_3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I6B_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6B_3"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I7A" || oldLevel == "S6I7B")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I8"].UnlockLevel();
                }
            }
            else if (oldLevel == "S6I8")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I8_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I8_2"].SetEarnedStars(1, 3);
                    m_levels["S6I8_3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I8_2"].SetEarnedStars(1, 3);
                    m_levels["S6I8_3"].SetEarnedStars(1, 3);
                }
            }
            else if (oldLevel == "S6I9")
            {
                if (oldLevels[oldLevel] == 2 || oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I10"].UnlockLevel();
                }
            }
            else if (oldLevel == "S6I10")
            {
                if (oldLevels[oldLevel] == 2)
                {
                    m_levels["S6I10_2"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] == 3)
                {
                    m_levels["S6I10_2"].SetEarnedStars(1, 3);
                    m_levels["S6I10_3"].UnlockLevel();
                }
                else if (oldLevels[oldLevel] >= 4)
                {
                    m_levels["S6I10_2"].SetEarnedStars(1, 3);
                    m_levels["S6I10_3"].SetEarnedStars(1, 3);
                }
            }
        }
    }

    /// <summary>
    /// Upgrades Swamp progress already loaded into the current table. Each listed main level that
    /// is completed, meaning sublevel 1 has a star, gives its follow-up variants either 3 stars or
    /// just an open sublevel 1. It is safe to run more than once, because stars never drop and open
    /// sublevels are left alone.
    /// </summary>
    private void ConvertOldSwampLevels()
    {
        // Snapshot of the keys; the loop only changes LevelData contents, not the dictionary
        // itself.
        List<string> currentLevelKeys = new List<string>(m_levels.Keys);

        foreach (string level in currentLevelKeys)
        {
            if (level == "S2S1")
            {
                // Reads the loaded state, so this pass gives correct results only after every
                // level's data has been read.
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S1_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S2S2")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S2_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S2_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S2S3A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S3A_2"].UnlockLevel();
                }
            }
            else if (level == "S2S3B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S3B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S2S4A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S4A_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_3"].SetEarnedStars(1, 3);
                    m_levels["S2S4A_2B"].UnlockLevel();
                }
            }
            else if (level == "S2S4B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S4B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S2S5A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S5A_2"].UnlockLevel();
                }
            }
            else if (level == "S2S5B")
            {
            }
            else if (level == "S2S6A")
            {
                // Sets a different mix of rewards than the S2S6B branch: here the A variant is
                // only opened while the B variant gets 3 stars, the reverse of the S2S6B branch.
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S6A_2A"].UnlockLevel();
                    m_levels["S2S6A_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S2S6B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S6B_2A"].SetEarnedStars(1, 3);
                    m_levels["S2S6B_2B"].UnlockLevel();
                }
            }
            else if (level == "S2S7")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S2S7_2"].SetEarnedStars(1, 3);
                }
            }
        }
    }

    /// <summary>
    /// Elven Forest upgrade pass, run by Load for data below version 8. A completed main level
    /// either fills its follow-ups with 3 stars on sublevel 1 or just opens them. Levels without
    /// follow-up entries in the table, such as S4EF5A, have no case here.
    /// </summary>
    private void ConvertOldElvenForestLevels()
    {
        // Loops over every key but acts only on the named IDs, so the work grows with the whole
        // table, not just the Elven Forest entries.
        List<string> currentLevelKeys = new List<string>(m_levels.Keys);

        foreach (string level in currentLevelKeys)
        {
            if (level == "S4EF1")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF1_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S4EF2A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF2A_2A"].SetEarnedStars(1, 3);
                    m_levels["S4EF2A_2B"].UnlockLevel();
                }
            }
            else if (level == "S4EF3A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF3A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S4EF4")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF4_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S4EF5B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S4EF5B_2B"].UnlockLevel();
                }
            }
            else if (level == "S4EF6B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF6B_2"].UnlockLevel();
                }
            }
            else if (level == "S4EF7A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF7A_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF7A_3"].UnlockLevel();
                }
            }
            else if (level == "S4EF8A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF8A_2"].UnlockLevel();
                }
            }
            else if (level == "S4EF8B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF8B_2"].SetEarnedStars(1, 3);
                    m_levels["S4EF8B_3"].UnlockLevel();
                }
            }
            else if (level == "S4EF9A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF9A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S4EF10")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S4EF10_2"].SetEarnedStars(1, 3);
                }
            }
        }
    }

    /// <summary>
    /// Dead Forest upgrade pass, run by Load for data below version 9, and after the Elven Forest
    /// pass when both apply. The rules match the other passes: a completed main level rewards or
    /// opens its follow-ups, and already better results are kept.
    /// </summary>
    private void ConvertOldDeadForestLevels()
    {
        List<string> currentLevelKeys = new List<string>(m_levels.Keys);

        foreach (string level in currentLevelKeys)
        {
            if (level == "S5DF1")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF1_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF1_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S5DF2A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF2A_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2A_2B"].UnlockLevel();
                }
            }
            else if (level == "S5DF2B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF2B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF2B_2B"].UnlockLevel();
                }
            }
            else if (level == "S5DF3A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF3A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S5DF3B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF3B_2"].UnlockLevel();
                }
            }
            else if (level == "S5DF4A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF4A_2"].UnlockLevel();
                }
            }
            else if (level == "S5DF4B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF4B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S5DF5A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF5A_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S5DF5B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF5B_2A"].SetEarnedStars(1, 3);
                    m_levels["S5DF5B_2B"].UnlockLevel();
                }
            }
            else if (level == "S5DF7")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF7_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S5DF8")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF8_2"].SetEarnedStars(1, 3);
                    m_levels["S5DF8_3"].UnlockLevel();
                }
            }
            else if (level == "S5DF9")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S5DF9_2"].SetEarnedStars(1, 3);
                }
            }
        }
    }

    /// <summary>
    /// Inferno upgrade pass, run by Load for data below version 10. Where a main level has a chain
    /// of follow-ups, for example S6I6A with _2 and _3, a completed main level gives 3 stars to
    /// each link.
    /// </summary>
    private void ConvertOldInfernoLevels()
    {
        List<string> currentLevelKeys = new List<string>(m_levels.Keys);

        foreach (string level in currentLevelKeys)
        {
            if (level == "S6I1")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I1_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I1_2B"].UnlockLevel();
                }
            }
            else if (level == "S6I2")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I2_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I2_2B"].UnlockLevel();
                }
            }
            else if (level == "S6I3")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I3_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I4")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I4_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I4_2B"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I5A")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I5A_2A"].SetEarnedStars(1, 3);
                    m_levels["S6I5A_2B"].UnlockLevel();
                }
            }
            else if (level == "S6I5B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I5B_2"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I6A")
            {
                // Both follow-ups of S6I6A receive 3 stars here. The older-map converter likewise
                // fills S6I6A_3 for values of 4 or more, but only opens it for value 3.
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I6A_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6A_3"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I6B")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I6B_2"].SetEarnedStars(1, 3);
                    m_levels["S6I6B_3"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I8")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I8_2"].SetEarnedStars(1, 3);
                    m_levels["S6I8_3"].SetEarnedStars(1, 3);
                }
            }
            else if (level == "S6I10")
            {
                if (m_levels[level].IsLevelCompleted() == true)
                {
                    m_levels["S6I10_2"].SetEarnedStars(1, 3);
                    m_levels["S6I10_3"].SetEarnedStars(1, 3);
                }
            }
        }
    }
}
