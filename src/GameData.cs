/*
 * Holds the game's persistent state as a scene-surviving singleton and moves it between local save
 * files and the Google Play cloud. A main save keeps the profile list, audio settings, premium and
 * rating flags and achievements, and each profile has its own save with player, inventory, level,
 * intervention and tutorial data. LoadMainGameData builds the profile list from the main file and
 * from stray .dat saves in device storage. LoadMainGameDataFromCloud and MatchSavesLocalWithCloud
 * then merge cloud copies, and LoadGameSave reads the current profile; each of these needs the
 * profile list that LoadMainGameData fills. Cloud loads are coroutines that wait on a flag the
 * load callbacks clear, with a timeout. SaveGame writes both files and uploads them, and both the
 * reconciliation and the conflict callbacks prefer the copy with the higher level, then higher
 * experience, then the newer timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Written into every profile save by SaveGame and used as the default when a save lacks the
	/// key; the branches on versions below 12 and 13 handle saves written by older builds.
	/// </summary>
	public const int GAMEDATA_VERSION = 19;

	public const int PREMIUM_KEY_SOFT_CURRENCY_BOOST = 20;
	public const int PREMIUM_KEY_HARD_CURRENCY_BOOST = 20;
	public const int PREMIUM_KEY_XP_BOOST = 20;

	/// <summary>
	/// Seconds of summed frame time that LoadCloudSave waits for a callback; at 60 frames per
	/// second that is about 900 frames.
	/// </summary>
	private const float CLOUD_SAVE_TIMEOUT = 15.0f;
	
	/// <summary>
	/// Set by the first GameData to run Awake and never replaced, so GetInstance keeps returning
	/// that object.
	/// </summary>
	private static GameData s_instance;

	/// <summary>
	/// Version of the profile save read by the last LoadGameSave; SaveGame resets it to
	/// GAMEDATA_VERSION before writing, and LoadMainGameData reads it through GameDataVersion.
	/// </summary>
	private static int s_gameDataVersion = GAMEDATA_VERSION;

    /// <summary>
    /// Per-profile save file; it is null until LoadGameSave or CreateNewProfile creates it, and
    /// while it is null SaveGame writes only the main file.
    /// </summary>
    private SGSaveFile m_gameSaveFile;
	/// <summary>
	/// Main save holding the profile list, settings, premium and rating flags and achievements;
	/// every other file name is compared against its FileName.
	/// </summary>
	private SGSaveFile m_mainSaveFile = new SGSaveFile("save_main");

	private RENNOTIA.Social.GooglePlayManager m_GPGManager;
	/// <summary>
	/// Null until LoadMainGameDataFromCloud finishes, and set back to null when the main cloud load
	/// times out; once set, SaveProfiles and SaveGame add keys to it and upload it.
	/// </summary>
	private Boomlagoon.JSON.JSONObject m_mainCloudSave;
	/// <summary>
	/// JSON mirror of the current profile's save that SaveGame fills and uploads;
	/// MatchSavesLocalWithCloud also uses it to hold each profile's download in turn.
	/// </summary>
	private Boomlagoon.JSON.JSONObject m_gameCloudSave;
	/// <summary>
	/// Handshake between LoadCloudSave and the load callbacks: LoadCloudSave sets it, and a
	/// callback or the timeout clears it to end the wait.
	/// </summary>
	private bool m_loadingCloudSave;

	private float m_cloudSaveElapsedTime;

	/// <summary>
	/// Written to the main file in index order under "GameData.Profile" + i, and sorted newest
	/// timestamp first before each full write.
	/// </summary>
	private List<GameDataProfile> m_profilesData;

	/// <summary>
	/// Always an entry taken from m_profilesData or added to it, so DeleteProfile can compare it by
	/// reference.
	/// </summary>
	private GameDataProfile m_currentProfile;
	private GameDataPlayer m_playerData;
	private GameDataLevel m_levelData;
	private GameDataAssets m_assets;
	private GameDataSettings m_settings;
	private GameDataInterventions m_interventionsData;
	private GameDataTutorials m_tutorialsData;

    /// <summary>
    /// Set only after a profile's data is in memory; SaveGame does nothing while it is false, so
    /// the previous profile's data cannot be written over a newly selected one.
    /// </summary>
    private bool m_isGameSaveLoaded = false;
    /// <summary>
    /// Guards SaveGame against being entered again while a save is in progress.
    /// </summary>
    private bool m_isSavingGame = false;
	private bool m_isInitialised = false;

	private GameDataLevelResult m_levelResultData = new GameDataLevelResult();
	private Inventory m_inventory = new Inventory();
    /// <summary>
    /// When false, SaveGame returns at once; toggled from outside through EnableSave.
    /// </summary>
    private bool m_enableSave = true;

    //If true, the game is not safe to reset since the player might have done purchases or won items
	private bool m_hasPremiumKey = false;
	/// <summary>
	/// Set to true automatically when the key is owned at player level 1 or below, and copied from
	/// the key for saves older than version 12; the cloud merge can only turn it on.
	/// </summary>
	private bool m_hasReceivedPremiumKeyReward = false;
	/// <summary>
	/// Merged with the cloud copy the same way: it can only go from false to true.
	/// </summary>
	private bool m_hasRatedGame = false;


	/// <summary>
	/// Maps a feature id to the level id that must be unlocked for IsFeatureUnlocked to report it
	/// on; several features share one level, and an id missing from this map is never unlocked.
	/// </summary>
	private Dictionary<string, string> m_featureUnlocks = new Dictionary<string, string>()
	{
        { "SkillsShop"					, "S1F2" }
        ,{ "WeaponsShop"				, "S1F3" }
        ,{ "ManaRefill"				    , "S1F3_2A" }
        ,{ "RewardedVideos"				, "S1F3_2A" }
		,{ "FacebookLike"				, "S1F5A" }
		,{ "FacebookLike2"			    , "S1F5B" }
		,{ "FacebookInvite"			    , "BLOCKED" }
		,{ "TwitterFollow"				, "S1F5A" }
		,{ "TwitterFollow2"			    , "S1F5B" }
		,{ "TellFBFriend1"			    , "S2S1" }
		,{ "TellFBFriend2"			    , "S3D1" }
		,{ "RateGame"				    , "S1F6A" }
		,{ "RateGame2"				    , "S1F5B_2A" }
	};

	private void Awake()
    {
        // Only the first instance becomes the singleton and survives scene loads; a later copy
        // still runs Initialise below on its own fields.
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
        // Keeps the device screen from sleeping for the whole session.
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Initialise();
    }

	private void Start()
	{
		// Every cloud call goes through this manager, so cloud loads and saves need Start to have
		// run first.
		m_GPGManager = RENNOTIA.Social.GooglePlayManager.Instance;
	}

    private void OnDisable()
    {
        // Also reached when the object is destroyed or the application quits; SaveGame's own
        // guards decide whether anything is written.
        SaveGame();
    }

    private void OnApplicationPause(bool paused)
    {
        // Saves only when the application goes to the background, not when it resumes.
        if (paused)
        {
            SaveGame();
        }
    }

    public void Initialise()
    {
		// Repeated calls return at once, so Awake and outside callers can both call it.
		if (m_isInitialised)
		{
			return;
		}

		// The assets container may already exist if LoadAssets ran before this.
		if (m_assets == null)
        {
            m_assets = new GameDataAssets();
        }

		// Easy Save has to be initialised before any SGSaveFile or ES2Reader below is used.
		if (!ES2.initialised)
		{
			ES2.Init();
		}
		
		SkillSystem.Initialise();

		m_isInitialised = true;
    }

    public void LoadAssets()
    {
        // Creates the container itself, so this works even when Initialise has not run.
        if (m_assets == null)
        {
            m_assets = new GameDataAssets();
        }
        m_assets.LoadAllAssets();
    }

    /// <summary>
    /// Reads the main save first, then adds any stray profile saves found in internal and external
    /// storage; only their name, level and timestamp are read here, and the full data is read later
    /// by LoadGameSave.
    /// </summary>
    public void LoadMainGameData()
    {
        m_mainSaveFile.StartRead();
        {
            // A missing or zero count leaves an empty list, which IsFirstTimePlayer reports as a
            // first run.
            int profilesCount = m_mainSaveFile.Read<int>("GameData.ProfilesCount");
            m_profilesData = new List<GameDataProfile>();

			for (int i = 0; i < profilesCount; i++)
            {
                GameDataProfile profile = new GameDataProfile();
                profile.Load(m_mainSaveFile, "GameData.Profile" + i);

				// Entries with a SaveFileName already in the list are dropped and the first one is
				// kept; for example, Profile0 and Profile2 sharing a file name leave only
				// Profile0.
				bool profileExists = false;

				for (int j = 0; j < m_profilesData.Count; j++)
				{
					if (m_profilesData[j].SaveFileName == profile.SaveFileName)
					{
						profileExists = true;
						break;
					}
				}

				if (!profileExists)
				{
					m_profilesData.Add(profile);
				}
            }

            if (m_profilesData.Count > 0)
            {
                // The first stored entry becomes current, and it is the newest because
                // SaveProfiles sorts the list before writing it.
                m_currentProfile = m_profilesData[0];
            }
        }

        m_settings = new GameDataSettings();
        m_settings.Load(m_mainSaveFile);

		// Read only when not already true, so a key granted earlier in the session is not cleared
		// by an older file.
		if (!m_hasPremiumKey)
        {
			m_hasPremiumKey = m_mainSaveFile.Read("GameData.HasPremiumKey", m_hasPremiumKey);
        }

		// GameDataVersion is the last loaded profile's version, or GAMEDATA_VERSION when no
		// profile save has been read yet; for saves older than 12, owning the key counts as having
		// received its reward.
		if (GameDataVersion < 12)
		{
			m_hasReceivedPremiumKeyReward = m_hasPremiumKey;
		}
		else
		{
			m_hasReceivedPremiumKeyReward = m_mainSaveFile.Read("GameData.HasReceivedPremiumKeyReward", m_hasReceivedPremiumKeyReward);
		}

		// The value already in memory is the default when the key is absent.
		m_hasRatedGame = m_mainSaveFile.Read("GameData.HasRatedGame", m_hasRatedGame);

		// Achievements are read from the same open main file before EndRead.
		SGAchievementsManager.Instance.LoadAchievements(m_mainSaveFile);

        m_mainSaveFile.EndRead();

		//store settings to DarkToinc audio
		if (DarkTonic.MasterAudio.MasterAudio.Instance != null)
		{
            // Settings are pushed into MasterAudio only if its instance exists when this runs.
            DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = m_settings.MusicVolume;
            if (m_settings.IsMusicMuted)
            {
                DarkTonic.MasterAudio.MasterAudio.MutePlaylist();
            }
            // Muted effects are applied by setting the master volume to 0.0 rather than by a mute
            // call; unmuted, the saved SFX volume is used.
            if (m_settings.IsSfxMuted)
            {
                DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = 0.0f;
            }
            else
            {
                DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = m_settings.SFXVolume;
            }
		}

        // Any .dat file here that is neither the main save nor a known profile is added as a
        // profile.
        string internalPath = RENNOTIA.Native.Storage.GetInternalStoragePath();
        if (!string.IsNullOrEmpty(internalPath))
        {
            try
            {
                string[] internalFiles = System.IO.Directory.GetFiles(internalPath);
                if (internalFiles != null && internalFiles.Length > 0)
                {
                    List<string> newProfiles = new List<string>();

                    for (int i = 0; i < internalFiles.Length; i++)
                    {
                        // A substring test, so any path containing ".dat" anywhere passes, not
                        // only files ending in it.
                        if (!internalFiles[i].Contains(".dat"))
                        {
                            continue;
                        }

                        // The main save is matched by substring as well and is never treated as a
                        // profile.
                        if (internalFiles[i].Contains(m_mainSaveFile.FileName))
                        {
                            continue;
                        }

                        //check if it's a profile
                        bool isProfile = false;
                        // A file counts as known when its path contains a listed SaveFileName.
                        for (int j = 0; j < m_profilesData.Count; j++)
                        {
                            if (internalFiles[i].Contains(m_profilesData[j].SaveFileName))
                            {
                                isProfile = true;
                                break;
                            }
                        }

                        if (!isProfile)
                        {
                            newProfiles.Add(internalFiles[i]);
                        }
                    }
                    // Second pass: each candidate is opened with a raw ES2Reader, and the reader
                    // is disposed on both the skip path and the success path.
                    for (int i = 0; i < newProfiles.Count; i++)
                    {
                        if (newProfiles[i] != null && ES2.Exists(newProfiles[i]))
                        {
                            ES2Reader s_reader = ES2Reader.Create(newProfiles[i]);
                            // A file without the player's keys is not a profile and is skipped.
                            if (!s_reader.TagExists("GameDataPlayer.PlayerName") || !s_reader.TagExists("GameDataPlayer.PlayerLevel") || !s_reader.TagExists("GameDataPlayer.PlayerDataTimeStamp"))
                            {
                                s_reader.Dispose();
                                continue;
                            }
                            string playerName = s_reader.Read<string>("GameDataPlayer.PlayerName");
                            int playerLevel = s_reader.Read<int>("GameDataPlayer.PlayerLevel");
                            // The timestamp is stored as DateTime.ToBinary output and turned back
                            // into a DateTime with FromBinary.
                            System.DateTime playerDataTimeStamp = System.DateTime.FromBinary(s_reader.Read<long>("GameDataPlayer.PlayerDataTimeStamp"));
                            s_reader.Dispose();

                            GameDataProfile profileData = new GameDataProfile(playerName);
                            profileData.PlayerLevel = playerLevel;
                            profileData.TimeStamp = playerDataTimeStamp;
                            // Only the bare file name is kept, the same form the main save stores
                            // for every profile.
                            profileData.SaveFileName = System.IO.Path.GetFileName(newProfiles[i]);
                            m_profilesData.Add(profileData);
                        }
                    }
                }
            }
            catch (System.UnauthorizedAccessException ex)
            {
                // Only UnauthorizedAccessException is caught; it is logged, the rest of this
                // folder is skipped, and the external scan still runs.
                RENNOTIA.Debugging.Debug.Log("UnauthorizedAccessException = " + ex.Message);
            }
        }

        string externalPath = RENNOTIA.Native.Storage.GetExternalStoragePath();
		// The same scan as above, except that unknown files are moved into internal storage before
		// being read.
		if (!string.IsNullOrEmpty(externalPath))
        {
            try
            {
                string[] externalFiles = System.IO.Directory.GetFiles(externalPath);
                if (externalFiles != null && externalFiles.Length > 0)
                {
                    List<string> newProfiles = new List<string>();
                    for (int i = 0; i < externalFiles.Length; i++)
                    {
                        if (!externalFiles[i].Contains(".dat"))
                        {
                            continue;
                        }

                        if (externalFiles[i].Contains(m_mainSaveFile.FileName))
                        {
                            continue;
                        }

                        //check if it's a profile
                        bool isProfile = false;
                        for (int j = 0; j < m_profilesData.Count; j++)
                        {
                            if (externalFiles[i].Contains(m_profilesData[j].SaveFileName))
                            {
                                isProfile = true;
                                break;
                            }
                        }

                        if (!isProfile)
                        {
                            string fileName = System.IO.Path.GetFileName(externalFiles[i]);
                            // Built from internalPath, so a new external profile ends up in
                            // internal storage and only its file name is recorded.
                            string internalFile = string.Format("{0}/{1}", internalPath, fileName);

                            System.IO.File.Move(externalFiles[i], internalFile);

                            newProfiles.Add(internalFile);
                        }
                    }
                    for (int i = 0; i < newProfiles.Count; i++)
                    {
                        if (newProfiles[i] != null && ES2.Exists(newProfiles[i]))
                        {
                            ES2Reader s_reader = ES2Reader.Create(newProfiles[i]);
                            // A file without the player's keys is not a profile and is skipped.
                            if (!s_reader.TagExists("GameDataPlayer.PlayerName") || !s_reader.TagExists("GameDataPlayer.PlayerLevel") || !s_reader.TagExists("GameDataPlayer.PlayerDataTimeStamp"))
                            {
                                s_reader.Dispose();
                                continue;
                            }
                            string playerName = s_reader.Read<string>("GameDataPlayer.PlayerName");
                            int playerLevel = s_reader.Read<int>("GameDataPlayer.PlayerLevel");
                            System.DateTime playerDataTimeStamp = System.DateTime.FromBinary(s_reader.Read<long>("GameDataPlayer.PlayerDataTimeStamp"));
                            s_reader.Dispose();

                            GameDataProfile profileData = new GameDataProfile(playerName);
                            profileData.PlayerLevel = playerLevel;
                            profileData.TimeStamp = playerDataTimeStamp;
                            profileData.SaveFileName = System.IO.Path.GetFileName(newProfiles[i]);
                            m_profilesData.Add(profileData);
                        }
                    }
                }
            }
            catch (System.UnauthorizedAccessException ex)
            {
                RENNOTIA.Debugging.Debug.Log("UnauthorizedAccessException = " + ex.Message);
            }
        }
    }

    public IEnumerator LoadMainGameDataFromCloud()
	{
        // Waits until OnMainCloudSaveLoaded runs or the timeout passes; either way m_mainCloudSave
        // holds parsed JSON or null afterwards.
        yield return StartCoroutine(LoadCloudSave(m_mainSaveFile.FileName, OnMainCloudSaveLoaded, OnResolveMainCloudSaveConflict));

		if (m_mainCloudSave == null)
		{
			// With no cloud copy, an empty object is created so that SaveGame and SaveProfiles
			// start filling and uploading the main cloud save from now on.
			m_mainCloudSave = new Boomlagoon.JSON.JSONObject();
		}
		else
		{
            // Cloud profiles are read by index with the same "GameData.Profile" + i keys the local
            // main file uses.
            int profilesCount = RENNOTIA.Saves.Utilities.GetIntFromJson(m_mainCloudSave, "GameData.ProfilesCount", 0);
            bool profilesChanged = false;
            bool currentProfileChanged = false;
            if (profilesCount > 0)
            {
                for (int i = 0; i < profilesCount; i++)
                {
					//verify the player's actual level
					int cloudPlayerLevel = RENNOTIA.Saves.Utilities.GetIntFromJson(m_mainCloudSave, string.Format("GameData.Profile{0}.PlayerLevel", i), 0);
                    // A level below 1 ends the merge; for example, with a count of 3 and Profile1
                    // at level 0, only Profile0 is merged.
                    if (cloudPlayerLevel < 1)
                    {
						//no data outside this, it means it finished
						break;
                    }

                    string cloudSaveFileName = RENNOTIA.Saves.Utilities.GetStringFromJson(m_mainCloudSave, string.Format("GameData.Profile{0}.SaveFileName", i), null);
					bool saveExists = false;
                    for (int j = 0; j < m_profilesData.Count; j++)
                    {
                        if (m_profilesData[j].SaveFileName == cloudSaveFileName)
                        {
                            // The cloud entry replaces the local one only when its level is
                            // higher; at an equal or lower level the local entry is kept.
                            if (cloudPlayerLevel > m_profilesData[j].PlayerLevel)
                            {
                                m_profilesData[j].LoadFromCloud(m_mainCloudSave, "GameData.Profile" + i);
                                profilesChanged = true;
                            }
                            saveExists = true;
                            break;
                        }
                    }

                    // A cloud profile with no local file name match is added as a new entry.
                    if (!saveExists)
                    {
                        GameDataProfile profile = new GameDataProfile();
                        profile.LoadFromCloud(m_mainCloudSave, "GameData.Profile" + i);
                        m_profilesData.Add(profile);

						profilesChanged = true;
                    }
                }

                //ensure it's ordered by timestamp
                if (profilesChanged && m_profilesData.Count > 1)
                {
                    // Newest timestamp first, so the order matches what SaveProfiles writes.
                    m_profilesData.Sort(delegate (GameDataProfile profile1, GameDataProfile profile2) {
                        return profile2.TimeStamp.CompareTo(profile1.TimeStamp);
                    });
                }

                string cloudCurrentProfileSaveFileName = RENNOTIA.Saves.Utilities.GetStringFromJson(m_mainCloudSave, "GameData.CurrentProfile.SaveFileName", null);
                System.DateTime cloudCurrentProfileTimeStamp = RENNOTIA.Saves.Utilities.GetDateTimeFromJson(m_mainCloudSave, "GameData.CurrentProfile.TimeStamp", System.DateTime.MinValue);
                // The cloud's current profile is taken when there is no local one, or when it
                // names a different file and has a newer timestamp than the local current profile.
                if (m_currentProfile == null ||
                    (cloudCurrentProfileSaveFileName != m_currentProfile.SaveFileName && cloudCurrentProfileTimeStamp > m_currentProfile.TimeStamp))
                {
                    //set the new current profile
					for (int i = 0; i < m_profilesData.Count; i++)
					{
						// The switch happens only if a listed profile has that file name;
						// otherwise the current profile and currentProfileChanged stay as they
						// were.
						if (m_profilesData[i].SaveFileName == cloudCurrentProfileSaveFileName)
						{
							m_currentProfile = m_profilesData[i];
							currentProfileChanged = true;
                            break;
						}
					}
				}
            }

			// The local values are the defaults, so a cloud save without these keys changes
			// nothing below.
			bool cloudHasReceivedPremiumKeyReward = RENNOTIA.Saves.Utilities.GetBoolFromJson(m_mainCloudSave, "GameData.HasReceivedPremiumKeyReward", m_hasReceivedPremiumKeyReward);
			bool cloudHasRatedGame = RENNOTIA.Saves.Utilities.GetBoolFromJson(m_mainCloudSave, "GameData.HasRatedGame", m_hasRatedGame);

			SGAchievementsManager.Instance.LoadAchievementsFromCloud(m_mainCloudSave);

			//we need to call write because we merged the cloud data with the PC data
            m_mainSaveFile.StartWrite();

			if (currentProfileChanged)
			{
				for (int i = 0; i < m_profilesData.Count; i++)
                {
					if (m_profilesData[i].SaveFileName == m_currentProfile.SaveFileName)
					{
                        //update the current profile if match
						m_currentProfile.Save(m_mainSaveFile, null, "GameData.CurrentProfile");

                        // The current profile is also written at its own index, so both keys hold
                        // the same data.
                        m_profilesData[i].Save(m_mainSaveFile, null, "GameData.Profile" + i);
                        break;
					}
				}
			}

			if (profilesChanged)
			{
                // All entries are rewritten in their new sorted order, so each index matches the
                // list.
                m_mainSaveFile.Write("GameData.ProfilesCount", m_profilesData.Count);
                for (int i = 0; i < m_profilesData.Count; i++)
                {
                    m_profilesData[i].Save(m_mainSaveFile, null, "GameData.Profile" + i, false);
                }
			}

			// The merged flags only ever go from false to true; a false in the cloud never clears
			// a local true.
			if (!m_hasRatedGame)
			{
				//update the value in case we had it on cloud
				if (cloudHasRatedGame)
				{
					m_hasRatedGame = true;
					m_mainSaveFile.Write("GameData.HasRatedGame", m_hasRatedGame);
				}
			}

			if (!m_hasReceivedPremiumKeyReward)
            {
                //update the value in case we had it on the cloud
                if (cloudHasReceivedPremiumKeyReward)
                {
                    m_hasReceivedPremiumKeyReward = true;
                    m_mainSaveFile.Write("GameData.HasReceivedPremiumKeyReward", m_hasReceivedPremiumKeyReward);
                }
            }

			// Achievements are written with a null cloud object, so only the local file gets them.
			SGAchievementsManager.Instance.SaveAchievements(m_mainSaveFile, null);
            m_mainSaveFile.EndWrite();
        }
    }

    public void LoadGameSave()
    {
		//used to recover the inventory and result screen when game was closed on pause
		m_inventory.Clear();
		m_levelResultData.Clear();

		// With no current profile, the first entry is used; the list must have at least one
		// profile at this point.
		if (m_currentProfile == null)
		{
			m_currentProfile = m_profilesData[0];
		}

        m_gameSaveFile = new SGSaveFile(m_currentProfile.SaveFileName);
        // A fresh empty object, so the next SaveGame builds this profile's cloud JSON from scratch
        // instead of reusing another profile's.
        m_gameCloudSave = new Boomlagoon.JSON.JSONObject();
		// The name the file reports right after construction is kept, the file is pointed at the
		// profile's SaveFileName for reading, and it is restored after loading.
		string mainFileName = m_gameSaveFile.FileName;
		m_gameSaveFile.ChangeFileName(m_currentProfile.SaveFileName);

        m_gameSaveFile.StartRead();

		// A save without the key is taken as the current version.
		s_gameDataVersion = m_gameSaveFile.Read<int>("GameData.GameDataVersion", GAMEDATA_VERSION);

		m_playerData = new GameDataPlayer();
        m_levelData = new GameDataLevel();
		m_interventionsData = new GameDataInterventions();
		m_tutorialsData = new GameDataTutorials();

        // The same five parts SaveGame writes, all from the one open file before EndRead.
        m_playerData.Load(m_gameSaveFile);
	    m_inventory.Load(m_gameSaveFile);
        m_levelData.Load(m_gameSaveFile);
		m_interventionsData.Load(m_gameSaveFile);
		m_tutorialsData.Load(m_gameSaveFile);

        m_gameSaveFile.EndRead();

		// Owning the key at player level 1 or below counts as having had its reward, the same rule
		// as the HasPremiumKey setter.
		if (m_hasPremiumKey && m_playerData.GetLevel() <= 1)
		{
			m_hasReceivedPremiumKeyReward = true;
		}

		// Both managers are re-initialised after the new intervention and tutorial data objects
		// replace the old ones.
		InterventionManager.GetInstance().Initialise();
		TutorialManager.GetInstance().Initialise();

		ResolveAchievements();

		m_gameSaveFile.ChangeFileName(mainFileName);
		// The profile is given the file name the save file ends up with after the restore above.
		m_currentProfile.ChangeFileName(m_gameSaveFile.FileName);

		//NEVER CHANGE THIS
		m_isGameSaveLoaded = true;
	}

	/// <summary>
	/// Polls each frame until a loaded callback clears m_loadingCloudSave; after CLOUD_SAVE_TIMEOUT
	/// seconds of frame time it gives up, and clears m_mainCloudSave when loading the main save.
	/// </summary>
	private IEnumerator LoadCloudSave(string fileName, System.Action<string> onCloudSaveLoaded, RENNOTIA.Social.GooglePlayManager.ResolveCloudSaveConflict onResolveConflict = null)
	{
		// The flag and the timer are reset before the request, since a callback may clear the flag
		// at any time after it.
		m_loadingCloudSave = true;
		m_cloudSaveElapsedTime = 0.0f;
		m_GPGManager.LoadCloudSave(fileName, onCloudSaveLoaded, onResolveConflict);

        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        while (m_loadingCloudSave)
        {
            yield return waitForEndOfFrame;
            // Time counts frames' deltaTime after each end of frame, so at 60 frames per second
            // about 900 frames pass before the 15.0 second limit.
            m_cloudSaveElapsedTime += UnityEngine.Time.deltaTime;
            if (m_cloudSaveElapsedTime >= CLOUD_SAVE_TIMEOUT)
            {
                m_cloudSaveElapsedTime = 0.0f;
				// Only the main cloud save is cleared on its own timeout; m_gameCloudSave is cleared
				// before each game save's load.
				if (fileName == m_mainSaveFile.FileName)
				{
					m_mainCloudSave = null;
				}
                // Once the flag is cleared here, a callback that arrives late finds it false and
                // drops its data.
                m_loadingCloudSave = false;
                break;
            }
        }
    }

	/// <summary>
	/// Gives the inventory the default bow and equips it; callers clear the inventory first.
	/// </summary>
	public void CreateDefault()
    {
		m_inventory.AddWeapon("bow_default", 1);
		m_inventory.EquipWeapon("bow_default");
    }

    public void SaveGame()
    {
        // Nothing is written when saving is disabled, when no profile data is loaded, or when a
        // save is already running.
        if (!m_enableSave || !m_isGameSaveLoaded || m_isSavingGame)
        {
            return;
        }

		// A player level of 0 or below writes neither file, the main save included.
		if (m_playerData.GetLevel() <= 0)
		{
			//don't save if tutorial level has not been completed
			return;
		}

        m_isSavingGame = true;

		// Every write stamps the current version, so an old save is upgraded the first time it is
		// saved.
		s_gameDataVersion = GAMEDATA_VERSION;

		if (m_gameSaveFile != null)
		{
            m_gameSaveFile.StartWrite();
			{
                m_gameSaveFile.Write("GameData.GameDataVersion", s_gameDataVersion);
				// Each part is written both to the local file and to the profile's cloud JSON in
				// the same pass.
				RENNOTIA.Saves.Utilities.AddToJson(m_gameCloudSave, "GameData.GameDataVersion", s_gameDataVersion);
                m_playerData.Save(m_gameSaveFile, m_gameCloudSave);
                m_inventory.Save(m_gameSaveFile, m_gameCloudSave);
                m_levelData.Save(m_gameSaveFile, m_gameCloudSave);
				m_interventionsData.Save(m_gameSaveFile, m_gameCloudSave);
				m_tutorialsData.Save(m_gameSaveFile, m_gameCloudSave);
            }
            m_gameSaveFile.EndWrite();

			if (m_gameCloudSave != null)
			{
				// The upload uses the local file name as its cloud name; conflicts go to
				// OnResolveGameCloudSaveConflict.
				m_GPGManager.SaveCloudSave(m_gameSaveFile.FileName, m_gameCloudSave.ToString(), OnResolveGameCloudSaveConflict);
			}
        }

		// The main save is written after the profile save, including when m_gameSaveFile is null.
		m_mainSaveFile.StartWrite();
		{
			SaveProfiles();

			m_mainSaveFile.Write("GameData.HasPremiumKey", m_hasPremiumKey);
			m_mainSaveFile.Write("GameData.HasReceivedPremiumKeyReward", m_hasReceivedPremiumKeyReward);
			m_mainSaveFile.Write("GameData.HasRatedGame", m_hasRatedGame);

			// The premium key flag itself is written only to the local file; only the reward and
			// rating flags go to the cloud JSON.
			RENNOTIA.Saves.Utilities.AddToJson(m_mainCloudSave, "GameData.HasReceivedPremiumKeyReward", m_hasReceivedPremiumKeyReward);
			RENNOTIA.Saves.Utilities.AddToJson(m_mainCloudSave, "GameData.HasRatedGame", m_hasRatedGame);

			SGAchievementsManager.Instance.SaveAchievements(m_mainSaveFile, m_mainCloudSave);
        }
        m_mainSaveFile.EndWrite();

		// m_mainCloudSave is null until the main cloud load has finished; in that case only the
		// local file is written.
		if (m_mainCloudSave != null)
		{
			m_GPGManager.SaveCloudSave(m_mainSaveFile.FileName, m_mainCloudSave.ToString(), null);
		}

        // Cleared only after both files and the uploads have been started.
        m_isSavingGame = false;
    }

    public IEnumerator MatchSavesLocalWithCloud()
    {
		// For each profile, reads the local save, downloads its cloud copy, then either writes the
		// cloud data to the local file or uploads the local data, never both.
		for (int i = 0; i < m_profilesData.Count; i++)
        {
            SGSaveFile profileSaveFile = new SGSaveFile(m_profilesData[i].SaveFileName);

            GameDataPlayer playerData = new GameDataPlayer();
            Inventory inventory = new Inventory();
            GameDataLevel levelData = new GameDataLevel();
            GameDataInterventions interventionsData = new GameDataInterventions();
            GameDataTutorials tutorialsData = new GameDataTutorials();

            profileSaveFile.StartRead();

            // Same default as LoadGameSave: a save without the key is taken as the current
            // version.
            int gameDataVersion = profileSaveFile.Read<int>("GameData.GameDataVersion", GAMEDATA_VERSION);
            playerData.Load(profileSaveFile);

			// When the player data is invalid, the other parts are not read; the cloud copy then
			// fills them all.
			if (playerData.IsDataValid())
			{
				if (gameDataVersion < 13)
				{
					//storing fileName is unavoidable since in the past we were storing a static value for all profiles
					playerData.FileName = profileSaveFile.FileName;
				}
				inventory.Load(profileSaveFile);
				levelData.Load(profileSaveFile);
				interventionsData.Load(profileSaveFile);
				tutorialsData.Load(profileSaveFile);
			}

            profileSaveFile.EndRead();

            // Cleared first, so it stays null if this load times out or returns nothing.
            m_gameCloudSave = null;
            yield return StartCoroutine(LoadCloudSave(profileSaveFile.FileName, OnGameCloudSaveLoaded, OnResolveGameCloudSaveConflict));
            // With no cloud copy, or after a timeout, this profile is left as it is and nothing is
            // uploaded.
            if (m_gameCloudSave != null)
            {
                int cloudPlayerLevel = RENNOTIA.Saves.Utilities.GetIntFromJson(m_gameCloudSave, "GameDataPlayer.PlayerLevel", 0);
                int cloudPlayerExperience = RENNOTIA.Saves.Utilities.GetIntFromJson(m_gameCloudSave, "GameDataPlayer.PlayerExperience", 0);
                System.DateTime cloudTimeStamp = RENNOTIA.Saves.Utilities.GetDateTimeFromJson(m_gameCloudSave, "GameDataPlayer.PlayerDataTimeStamp", System.DateTime.Now);
                string cloudPlayerName = RENNOTIA.Saves.Utilities.GetStringFromJson(m_gameCloudSave, "GameDataPlayer.PlayerName", string.Empty);
				string cloudFileName = RENNOTIA.Saves.Utilities.GetStringFromJson(m_gameCloudSave, "GameDataPlayer.FileName", string.Empty);

				if (gameDataVersion < 13)
				{
					//storing fileName is unavoidable since in the past we were storing a static value for all profiles
					cloudFileName = profileSaveFile.FileName;
				}

				bool useCloudSave = false;

				if (playerData.IsDataValid() &&
				    (playerData.PlayerName != cloudPlayerName || playerData.FileName != cloudFileName))
				{
					//not a matching save
					continue;
				}

				// Cloud wins if the local data is invalid, or by higher level, then higher
				// experience, then newer timestamp; for example, local level 5 with 200 experience
				// loses to cloud level 5 with 300.
				if (!playerData.IsDataValid())
				{
					useCloudSave = true;
				}
				else if (cloudPlayerLevel > playerData.GetLevel())
				{
					useCloudSave = true;
				}
				else if (cloudPlayerLevel == playerData.GetLevel() && cloudPlayerExperience > playerData.GetExperience())
				{
					useCloudSave = true;
				}
				else if (cloudPlayerLevel == playerData.GetLevel() && cloudPlayerExperience == playerData.GetExperience() && cloudTimeStamp > playerData.PlayerDataTimeStamp)
				{
					//check if timestamp is more recent
					useCloudSave = true;
				}

                if (useCloudSave)
                {
					// The cloud's version is written with the cloud data, falling back to the
					// local version if the key is missing.
					gameDataVersion = RENNOTIA.Saves.Utilities.GetIntFromJson(m_gameCloudSave, "GameData.GameDataVersion", gameDataVersion);

					//we need to call write because we merged the cloud data with the local data
					playerData.LoadFromCloud(m_gameCloudSave);
                    inventory.LoadFromCloud(m_gameCloudSave);
                    levelData.LoadFromCloud(m_gameCloudSave);
					interventionsData.LoadFromCloud(m_gameCloudSave);
					tutorialsData.LoadFromCloud(m_gameCloudSave);

					profileSaveFile.StartWrite();

					profileSaveFile.Write("GameData.GameDataVersion", gameDataVersion);
					// Null cloud objects, so the downloaded data is written only to the local file
					// and is not sent back.
					playerData.Save(profileSaveFile, null);
                    inventory.Save(profileSaveFile, null);
                    levelData.Save(profileSaveFile, null);
					interventionsData.Save(profileSaveFile, null);
					tutorialsData.Save(profileSaveFile, null);

					profileSaveFile.EndWrite();
                }
                else
                {
                    // Otherwise the local data is packed into a new JSON object and uploaded under
                    // the same file name.
                    Boomlagoon.JSON.JSONObject cloudSave = new Boomlagoon.JSON.JSONObject();

					RENNOTIA.Saves.Utilities.AddToJson(cloudSave, "GameData.GameDataVersion", gameDataVersion);

					playerData.SaveCloud(cloudSave);
                    inventory.SaveCloud(cloudSave);
                    levelData.SaveCloud(cloudSave);
					interventionsData.SaveCloud(cloudSave);
					tutorialsData.SaveCloud(cloudSave);

                    if (!string.IsNullOrEmpty(cloudSave.ToString()))
                    {
                        m_GPGManager.SaveCloudSave(profileSaveFile.FileName, cloudSave.ToString(), OnResolveGameCloudSaveConflict);
                    }
                }
            }
        }

        // Waits one more frame before the coroutine ends.
        yield return null;
    }

    public void SaveSettings()
    {
        m_mainSaveFile.StartWrite();
        {
            // Only the settings are written; profiles and flags are left to SaveGame.
            m_settings.Save(m_mainSaveFile);
        }
        m_mainSaveFile.EndWrite();
    }

	public void CreateNewProfile(string playerName)
    {
        GameDataProfile profileData = new GameDataProfile(playerName);
        // A new empty cloud JSON, so another profile's cloud data does not carry over into this
        // one.
        m_gameCloudSave = new Boomlagoon.JSON.JSONObject();

        m_profilesData.Add(profileData);
		// The list is resorted newest first after the new profile is added.
		m_profilesData.Sort(delegate(GameDataProfile profile1, GameDataProfile profile2) {
            return profile2.TimeStamp.CompareTo(profile1.TimeStamp);
        });

        m_currentProfile = profileData;

		m_gameSaveFile = new SGSaveFile(m_currentProfile.SaveFileName);
        // The player data gets both the name and the save's file name, the pair
        // MatchSavesLocalWithCloud later compares with the cloud.
        m_playerData = new GameDataPlayer(playerName, m_gameSaveFile.FileName);
        m_levelData = new GameDataLevel();
		m_interventionsData = new GameDataInterventions();
		m_tutorialsData = new GameDataTutorials();

		m_playerData.Initialise();
		m_interventionsData.Initialise();
		m_interventionsData.CreateDefault();

        m_tutorialsData.Initialise();
		m_tutorialsData.CreateDefault();

		InterventionManager.GetInstance().Initialise();
		TutorialManager.GetInstance().Initialise();

        //Clear all equipped items && result data
        {
            // The inventory and the results screen data are cleared before the default bow is
            // added, so nothing from the previous profile remains.
            m_inventory.Clear();
            m_levelResultData.Clear();

            CreateDefault();
        }

        // Marked as loaded so that SaveGame accepts the save; it writes only if the new player's
        // level is above 0.
        m_isGameSaveLoaded = true;
        SaveGame();
	}

    public void DeleteProfile(GameDataProfile profile)
    {
        // The current profile and null are refused, so the loaded profile's files cannot be
        // deleted.
        if (m_currentProfile == profile || profile == null)
        {
            return;
        }

        // Removed from memory, the cloud and the device first, then the shorter list is written to
        // the main file.
        m_profilesData.Remove(profile);
        m_GPGManager.DeleteCloudSave(profile.SaveFileName);
        profile.Delete();

        m_mainSaveFile.StartWrite();
        SaveProfiles();
        m_mainSaveFile.EndWrite();

        // m_mainCloudSave is null until the main cloud load has finished.
        if (m_mainCloudSave != null)
        {
            m_GPGManager.SaveCloudSave(m_mainSaveFile.FileName, m_mainCloudSave.ToString());
        }
    }

    public void SelectProfile(GameDataProfile profile)
    {
        // The new current profile is saved while m_isGameSaveLoaded is false, so SaveProfiles
        // keeps its stored level instead of copying the old player's level into it.
        m_currentProfile = profile;
        // The player data is the previous profile's until LoadGameSave reads this one's save.
        m_isGameSaveLoaded = false;

        //save this new selection on main save file
        m_mainSaveFile.StartWrite();
        SaveProfiles();
        m_mainSaveFile.EndWrite();
    }

    public GameDataProfile GetCurrentProfile()
    {
        return m_currentProfile;
    }

    public void ResetData()
    {
        // Player and level data are reset, while the intervention and tutorial data stay as they
        // are.
        m_playerData.ResetData();
		m_levelData.ResetData();

        //Clear all equipped items
        {
			m_inventory.Clear();
            CreateDefault();
        }

        SaveGame();
    }

    /// <summary>
    /// Records a win as the results screen does: the next difficulty opens, a first completion
    /// opens the follow-on levels, and the level gets at least one star (stars only ever rise).
    /// </summary>
    public void WinGame(LevelDef levelDef, EDifficulty difficulty)
    {
        if (difficulty != EDifficulty.VeryHard)
        {
            // VeryHard has no higher difficulty; for any other difficulty the next one is unlocked
            // for this level.
            m_levelData.UnlockLevel(levelDef.GetID(), (int)difficulty + 1);
        }

        // Checked before SetLevelCompleted below, so the follow-on levels are unlocked only on the
        // first win.
        if (!m_levelData.IsLevelCompleted(levelDef.GetID()))
        {
            m_levelData.UnlockLevel(levelDef.GetUnlockLevels());
        }

        m_levelData.SetLevelCompleted(levelDef.GetID(), GameDataLevel.LevelData.STAR1, (int)difficulty);
        SaveGame();
    }

    public bool IsFeatureUnlocked(string featureId)
    {
        // Before any profile is loaded every feature reads as locked.
        if (m_levelData == null)
        {
            return false;
        }

        //default is the tutorial level
        return m_featureUnlocks.ContainsKey(featureId) && m_levelData.IsLevelUnlocked(m_featureUnlocks[featureId], 1);
    }

	public bool CanShowInterstitials()
	{
        if (m_levelData == null)
        {
            return false;
        }

		// Interstitials need no premium key and a completed level "S1F3"; with no level data they
		// are off.
		return !HasPremiumKey && m_levelData.IsLevelCompleted("S1F3");
	}

    public bool CanShowCrossPromotion()
    {
        if (m_levelData == null)
        {
            return false;
        }

        // Unlike interstitials, this only needs the level unlocked at index 1, not completed.
        return !HasPremiumKey && m_levelData.IsLevelUnlocked("S1F3_2A", 1);
    }

	/// <summary>
	/// True before LoadMainGameData has run and when it found no profiles.
	/// </summary>
	public bool IsFirstTimePlayer()
	{
		return m_profilesData == null || m_profilesData.Count == 0;
	}

	public float GetDifficultyTotalUnitsMultiplier(LevelDef levelDef, EDifficulty difficulty)
	{
		// Any difficulty not listed falls back to the Normal multiplier.
		switch (difficulty)
        {
			case EDifficulty.Normal:
				return levelDef.NormalTotalUnitsMultiplier;
			case EDifficulty.Hard:
				return levelDef.HardTotalUnitsMultiplier;
			case EDifficulty.VeryHard:
                return levelDef.VeryHardTotalUnitsMultiplier;
			default:
				return levelDef.NormalTotalUnitsMultiplier;
		}
	}

	public float GetDifficultyTimeSpawnMultiplier(LevelDef levelDef, EDifficulty difficulty)
	{
		// Same fallback: any difficulty not listed uses the Normal spawn multiplier.
		switch (difficulty)
		{
			case EDifficulty.Normal:
				return levelDef.NormalTimeSpawnMultiplier;
			case EDifficulty.Hard:
				return levelDef.HardTimeSpawnMultiplier;
			case EDifficulty.VeryHard:
				return levelDef.VeryHardTimeSpawnMultiplier;
			default:
				return levelDef.NormalTimeSpawnMultiplier;
		}
	}

	public int GetProfilesCount()
	{
		// Null-safe, unlike GetProfile, which indexes the list directly.
		if (m_profilesData == null)
		{
			return 0;
		}

		return m_profilesData.Count;
	}

	public GameDataProfile GetProfile(int index)
	{
		// An index outside 0 to GetProfilesCount() - 1 throws ArgumentOutOfRangeException.
		return m_profilesData[index];
	}

	/// <summary>
	/// The current profile's level is refreshed from player data before writing while its save is
	/// loaded, and the list is sorted newest first so indices in the file match load order.
	/// </summary>
	private void SaveProfiles()
	{
        // With no current profile, only the sorted list is written.
        if (m_currentProfile != null)
        {
            if (m_isGameSaveLoaded)
            {
                // The level is taken from the player data only while that data belongs to this
                // profile.
                m_currentProfile.PlayerLevel = m_playerData.GetLevel();
            }
            m_currentProfile.Save(m_mainSaveFile, m_mainCloudSave, "GameData.CurrentProfile");

			for (int i = 0; i < m_profilesData.Count; i++)
			{
                //update the current profile if match
				if (m_currentProfile.SaveFileName == m_profilesData[i].SaveFileName)
				{
					m_profilesData[i].PlayerLevel = m_currentProfile.PlayerLevel;
					// Written at its index before the sort; the loop after the sort writes every
					// entry again and overwrites this.
					m_profilesData[i].Save(m_mainSaveFile, m_mainCloudSave, "GameData.Profile" + i);
					break;
				}
			}
        }

        //ensure it's ordered by timestamp
        m_profilesData.Sort(delegate (GameDataProfile profile1, GameDataProfile profile2) {
            return profile2.TimeStamp.CompareTo(profile1.TimeStamp);
        });

        m_mainSaveFile.Write("GameData.ProfilesCount", m_profilesData.Count);
        // The count and every entry go to both the local file and m_mainCloudSave in one pass.
        RENNOTIA.Saves.Utilities.AddToJson(m_mainCloudSave, "GameData.ProfilesCount", m_profilesData.Count);
		for (int i = 0; i < m_profilesData.Count; i++)
        {
            m_profilesData[i].Save(m_mainSaveFile, m_mainCloudSave, "GameData.Profile" + i, false);
        }
	}

	private void DeleteAllProfiles()
	{
		// Runs from the end because DeleteProfile removes entries from the list; the current
		// profile is refused there and stays.
		for (int i = m_profilesData.Count - 1; i >= 0; i--)
        {
            DeleteProfile(m_profilesData[i]);
		}
	}

	public void AddRewardForKill(AIEnemy enemy)
	{
        // Both are read through the singleton rather than this instance.
        GameDataPlayer playerData = GetInstance().GetPlayerData();
        GameDataLevelResult levelResultData = GetInstance().GetLevelResultData;

		bool hasGoldhunter = playerData.HasSkill("skill_goldhunter");

		int softCurrencyReward = enemy.CurrencyReward;
		if (hasGoldhunter)
		{
			float skillBonusPercentage = SkillSystem.GetSkillValue("skill_goldhunter");
			// The bonus is a percentage, cut to a whole number; 50 gold with a 20 percent skill
			// gives 50 + 10 = 60, and 7 gold with 15 percent gives 7 + (int)1.05 = 8.
			softCurrencyReward += (int)(softCurrencyReward * skillBonusPercentage / 100.0f); 
		}

		// The reward goes into the level result totals, not into the player's currency directly.
		levelResultData.EarnedSoftCurrency += softCurrencyReward;
        levelResultData.EarnedExperience += enemy.ExpReward;
    }

	private void ResolveAchievements()
    {
		SGAchievementsManager achievements = SGAchievementsManager.Instance;

		// Runs on every LoadGameSave, so each load with the world completed adds 27 to the counter
		// again.
		if (m_levelData.IsWorldCompleted("Scene_Swamp"))
        {
			SGAchievementCounter savedVillagesSwamp = achievements.GetAchievement("save_all_villages_swamp") as SGAchievementCounter;
			if (savedVillagesSwamp != null)
			{
				savedVillagesSwamp.IncrementProgress(27);
			}
        }
	}

    private void OnMainCloudSaveLoaded(string cloudSave)
    {
		// Data that arrives after LoadCloudSave has timed out finds the flag false and is dropped;
		// an empty string leaves m_mainCloudSave unchanged.
		if (m_loadingCloudSave)
		{
			if (!string.IsNullOrEmpty(cloudSave))
			{
				m_mainCloudSave = Boomlagoon.JSON.JSONObject.Parse(cloudSave);
			}
		}

        m_loadingCloudSave = false;
    }

	private void OnGameCloudSaveLoaded(string cloudSave)
	{
		// The same late-data and empty-string rules as the main callback, for m_gameCloudSave.
		if (m_loadingCloudSave)
		{
			if (!string.IsNullOrEmpty(cloudSave))
			{
                m_gameCloudSave = Boomlagoon.JSON.JSONObject.Parse(cloudSave);
			}
		}

		m_loadingCloudSave = false;
	}

	private RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution OnResolveMainCloudSaveConflict(string originalData, string unmergedData)
	{
        // The local original is kept unless it does not parse, in which case the other copy is
        // used.
        Boomlagoon.JSON.JSONObject originalSave = Boomlagoon.JSON.JSONObject.Parse(originalData);
        if (originalSave == null)
        {
            return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseUnmergedData;
        }

        return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseOriginalData;
	}

    private RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution OnResolveGameCloudSaveConflict(string originalData, string unmergedData)
    {
        Boomlagoon.JSON.JSONObject originalSave = Boomlagoon.JSON.JSONObject.Parse(originalData);
		Boomlagoon.JSON.JSONObject unmergedSave = Boomlagoon.JSON.JSONObject.Parse(unmergedData);

		// A copy that does not parse loses to one that does.
		if (originalSave == null)
		{
			return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseUnmergedData;
		}
		if (unmergedSave == null)
		{
			return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseOriginalData;
		}

		int originalSavePlayerLevel = RENNOTIA.Saves.Utilities.GetIntFromJson(originalSave, "GameDataPlayer.PlayerLevel", 0);
		int originalSavePlayerExperience = RENNOTIA.Saves.Utilities.GetIntFromJson(originalSave, "GameDataPlayer.PlayerExperience", 0);
		// A missing timestamp defaults to the current time, and missing level or experience to 0.
		System.DateTime originalSaveTimeStamp = RENNOTIA.Saves.Utilities.GetDateTimeFromJson(originalSave, "GameDataPlayer.PlayerDataTimeStamp", System.DateTime.Now);

		int unmergedSavePlayerLevel = RENNOTIA.Saves.Utilities.GetIntFromJson(unmergedSave, "GameDataPlayer.PlayerLevel", 0);
        int unmergedSavePlayerExperience = RENNOTIA.Saves.Utilities.GetIntFromJson(unmergedSave, "GameDataPlayer.PlayerExperience", 0);
		System.DateTime unmergedSaveTimeStamp = RENNOTIA.Saves.Utilities.GetDateTimeFromJson(unmergedSave, "GameDataPlayer.PlayerDataTimeStamp", System.DateTime.Now);

		// The same order as MatchSavesLocalWithCloud: level, then experience, then newer
		// timestamp; on a full tie the original is kept.
		if (unmergedSavePlayerLevel > originalSavePlayerLevel)
		{
			return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseUnmergedData;
		}
		else if (unmergedSavePlayerLevel == originalSavePlayerLevel)
		{
			if (unmergedSavePlayerExperience > originalSavePlayerExperience)
			{
				return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseUnmergedData;
			}
			else if (unmergedSavePlayerExperience == originalSavePlayerExperience)
			{
				//check if timestamp is more recent
				if (unmergedSaveTimeStamp > originalSaveTimeStamp)
				{
					return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseUnmergedData;
				}
			}
		}

		return RENNOTIA.Social.GooglePlayManager.ECloudSaveConflictResolution.UseOriginalData;
    }

	public static GameData GetInstance()
    {
        return s_instance;
    }

    public bool IsGameSaveLoaded()
    {
        return m_isGameSaveLoaded;
    }

    /// <summary>
    /// Static, so code without the instance can read the loaded save's version.
    /// </summary>
    public static int GameDataVersion { get { return s_gameDataVersion; } }

    public Inventory GetInventory()
    {
        return m_inventory;
    }

    public GameDataPlayer GetPlayerData()
    {
        return m_playerData;
    }

    public GameDataAssets GetAssetsData()
    {
        return m_assets;
    }

	public GameDataSettings GetSettings()
    {
        return m_settings;
    }

	public GameDataInterventions GetInterventionsData { get { return m_interventionsData; } }
    public GameDataTutorials TutorialsData { get { return m_tutorialsData; } }
    public GameDataLevel LevelData { get { return m_levelData; } }
	/// <summary>
	/// The same object across profiles; LoadGameSave and CreateNewProfile clear it.
	/// </summary>
	public GameDataLevelResult GetLevelResultData { get { return m_levelResultData; } }

	public bool HasReceivedPremiumKeyReward { get { return m_hasReceivedPremiumKeyReward; } set { m_hasReceivedPremiumKeyReward = value; } }
    public bool EnableSave { get {return m_enableSave;} set {m_enableSave = value;}}
    public bool HasRatedGame { get { return m_hasRatedGame; } set { m_hasRatedGame = value; } }

    public bool HasPremiumKey
    {
		get { return m_hasPremiumKey; }
        set
        {
            m_hasPremiumKey = value;

			// Granting the key at player level 1 or below also marks its reward as received; with
			// no player data loaded, only the key is set.
			if (m_hasPremiumKey && m_playerData != null && m_playerData.GetLevel() <= 1)
            {
                m_hasReceivedPremiumKeyReward = true;
            }
        }
    }
}
