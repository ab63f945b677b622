/*
 * Builds the rewards popup. Each time it is enabled it decides which reward rows to show through
 * IsRewardAvailable, and sizes their amounts from GetBaseSoftCurrencyReward or from the furthest
 * unlocked level. A row's button method stores the amount and currency type in shared fields,
 * fills Popup_Base's title, message and callbacks, and shows Popup_Simple. The positive callback
 * then performs the external action and grants the currency, and OnApplicationFocus or a
 * completion callback finishes the UI. The static helpers let other code count or pick available
 * rewards without an instance, reading the statics that Awake sets.
 */
using System;
using UnityEngine;

public class Popup_Rewards : Popup
{
    /// <summary>
    /// Kinds of reward. None marks that no external action is pending in m_currentAction, and it is
    /// what GetAvailableReward returns when nothing qualifies.
    /// </summary>
    public enum EReward
    {
        None,
        RewardedVideo,
        LikeFacebook,
        TellFBFriend,
        FollowTwitter,
        InviteFriends,
        RateGame
    }

    public const string GOOGLE_PLAY_STORE = "https://play.google.com/store/apps/details?id=com.example.threedefenders2ranger";

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UITopBar m_topBar;

    [SerializeField]
    private GameObject m_watchVideo;

    [SerializeField]
    private UILabel m_watchVideoRewardLabel;

    [SerializeField]
    private GameObject m_rateGame;

    [SerializeField]
    private UILabel m_rateGameRewardLabel;

    [SerializeField]
    private GameObject m_inviteFriends;

    [SerializeField]
    private UILabel m_inviteFriendsRewardLabel;

    [SerializeField]
    private GameObject m_likeFBPage;

    [SerializeField]
    private UILabel m_likeFBPageRewardLabel;

    [SerializeField]
    private GameObject m_followTwitter;

    [SerializeField]
    private UILabel m_followTwitterRewardLabel;

    [SerializeField]
    private GameObject m_tellFBFriend;

    [SerializeField]
    private UILabel m_tellFBFriendRewardLabel;

    /// <summary>
    /// Inspector limit on invites counted between daily resets. Awake copies it into s_maxFBInvites
    /// so the static IsRewardAvailable can compare against it.
    /// </summary>
    [SerializeField]
    private int m_maxFBInvites = 100;

    private int m_watchVideoReward;

    private int m_inviteFriendsReward;

    private int m_inviteFriendsRewardMax;

    private int m_likeFBPageReward;

    private int m_tellFriendReward;

    private int m_followTwitterReward;

    private int m_rateGameReward;

    /// <summary>
    /// Amount for the reward currently being offered or granted. Each button method overwrites it
    /// and the invite callback replaces it with the scaled total, so UpdateTopBar and the reward
    /// popup read whatever was set last.
    /// </summary>
    private int m_currencyReward;

    /// <summary>
    /// Cap on the invite payout, set in InviteFacebookFriends from the invites still left and reset
    /// to 0 on enable.
    /// </summary>
    private int m_maxCurrencyReward;

    private ECurrencyType m_currencyRewardType;

    private string m_inviteFBFriendMessage = "I recommend you to play Three Defenders 2 - Ranger";

    /// <summary>
    /// Set by the external-link callbacks and read once in OnApplicationFocus to know which row to
    /// hide after the player returns.
    /// </summary>
    private Popup_Rewards.EReward m_currentAction;

    /// <summary>
    /// Static copy of m_maxFBInvites. It stays 0 until an instance's Awake runs, and while it is 0
    /// IsRewardAvailable reports InviteFriends as unavailable.
    /// </summary>
    private static int s_maxFBInvites;

    /// <summary>
    /// Set after a rewarded video completes and cleared only in Awake, so the video reward stays
    /// unavailable until Awake runs again.
    /// </summary>
    private static bool s_isWatchedVideo;

    public override void Awake()
    {
        base.Awake();
        Popup_Rewards.s_maxFBInvites = m_maxFBInvites;
        Popup_Rewards.s_isWatchedVideo = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Clears per-session state and hides every row, so only rewards that pass
        // IsRewardAvailable below are shown again.
        m_currencyReward = 0;
        m_maxCurrencyReward = 0;
        m_currentAction = Popup_Rewards.EReward.None;
        m_watchVideo.SetActive(false);
        m_inviteFriends.SetActive(false);
        m_likeFBPage.SetActive(false);
        m_followTwitter.SetActive(false);
        m_tellFBFriend.SetActive(false);
        m_rateGame.SetActive(false);
        GameData instance = GameData.GetInstance();
        // Without a loaded save the popup stays empty, because all rows were just hidden.
        if (instance == null || !instance.IsGameSaveLoaded())
        {
            return;
        }
        GameDataPlayer playerData = instance.GetPlayerData();
        GameDataLevel levelData = instance.LevelData;
        int baseSoftCurrencyReward = GetBaseSoftCurrencyReward();
        if (IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo))
        {
            LevelDef furthestUnlockedLevel = levelData.GetFurthestUnlockedLevel();
            if (furthestUnlockedLevel != null)
            {
                // Half the level's normal reward with integer division, paid in hard currency; a
                // NormalReward of 125 gives 62. If no level is unlocked the row stays hidden.
                m_watchVideoReward = furthestUnlockedLevel.NormalReward / 2;
                m_currencyRewardType = ECurrencyType.HardCurrency;
                m_watchVideoRewardLabel.text = m_watchVideoReward.ToString();
                m_watchVideo.SetActive(value: true);
            }
        }
        DateTime now = DateTime.Now;
        int invitedFriendsCount;
        // Resets the invite count the first time the popup opens on a later calendar day than the
        // stored visit. Opens on the same day keep the count.
        if (now.Date > playerData.LastTimeVisitedRewards.Date)
        {
            playerData.LastTimeVisitedRewards = DateTime.Now;
            playerData.SetInvitedFriendsCount(invitedFriendsCount: 0);
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.InviteFriends))
        {
            invitedFriendsCount = playerData.GetInvitedFriendsCount();
            // Per-invite soft currency is a fiftieth of the base. With the lowest base of 1500
            // that is 30, and with 20 of 100 invites used the label shows (100 - 20) * 30 = 2400,
            // the most still earnable.
            m_inviteFriendsReward = baseSoftCurrencyReward / 50;
            m_inviteFriendsRewardMax = (m_maxFBInvites - invitedFriendsCount) * m_inviteFriendsReward;
            m_inviteFriendsRewardLabel.text = m_inviteFriendsRewardMax.ToString();
            m_inviteFriends.SetActive(value: true);
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook))
        {
            m_likeFBPageReward = baseSoftCurrencyReward;
            m_likeFBPageRewardLabel.text = m_likeFBPageReward.ToString();
            m_likeFBPage.SetActive(value: true);
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend))
        {
            // One and a half times the base, truncated to an int; 1500 gives 2250.
            m_tellFriendReward = (int)((float)baseSoftCurrencyReward * 1.5f);
            m_tellFBFriendRewardLabel.text = m_tellFriendReward.ToString();
            m_tellFBFriend.SetActive(value: true);
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter))
        {
            m_followTwitterReward = baseSoftCurrencyReward;
            m_followTwitterRewardLabel.text = m_followTwitterReward.ToString();
            m_followTwitter.SetActive(value: true);
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.RateGame))
        {
            // Twice the base; 1500 gives 3000.
            m_rateGameReward = (int)((float)baseSoftCurrencyReward * 2f);
            m_rateGameRewardLabel.text = m_rateGameReward.ToString();
            m_rateGame.SetActive(value: true);
        }
    }

    /// <summary>
    /// Runs when the app regains focus after a positive callback opened an external page or share
    /// sheet. That callback already added the currency, so this only hides the matching row, shows
    /// the reward popup and repositions the grid. Video and invite rewards never set
    /// m_currentAction and finish in their own callbacks.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            bool flag = false;
            if (m_currentAction == Popup_Rewards.EReward.LikeFacebook)
            {
                m_likeFBPage.SetActive(value: false);
                flag = true;
            }
            else if (m_currentAction == Popup_Rewards.EReward.FollowTwitter)
            {
                m_followTwitter.SetActive(value: false);
                flag = true;
            }
            else if (m_currentAction == Popup_Rewards.EReward.TellFBFriend)
            {
                m_tellFBFriend.SetActive(value: false);
                flag = true;
            }
            else if (m_currentAction == Popup_Rewards.EReward.RateGame)
            {
                m_rateGame.SetActive(value: false);
                flag = true;
            }
            if (flag)
            {
                GameSceneManager.GetInstance().ShowRewardPopup(m_currencyRewardType, m_currencyReward, null, UpdateTopBar);
                m_grid.Reposition();
            }
            // Cleared on every focus gain, so a later return does not show the reward popup again.
            m_currentAction = Popup_Rewards.EReward.None;
        }
    }

    /// <summary>
    /// Every button method follows one pattern: copy the row's amount and currency type into the
    /// shared fields, fill Popup_Base's static title, message and callbacks, then show
    /// Popup_Simple. The positive callback performs the action, and the negative one only calls
    /// OnCloseReceiveRewardPopup.
    /// </summary>
    public void WatchRewardedVideo()
    {
        m_currencyReward = m_watchVideoReward;
        m_currencyRewardType = ECurrencyType.HardCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_WATCH_VIDEO_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_WATCH_VIDEO_MESSAGE"), m_currencyReward);
        Popup_Base.OnClickPositive = DisplayRewardedVideo;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    public void InviteFacebookFriends()
    {
        int invitedFriendsCount = GameData.GetInstance().GetPlayerData().GetInvitedFriendsCount();
        // Does nothing once the stored invite count reaches the limit.
        if (invitedFriendsCount >= m_maxFBInvites)
        {
            return;
        }
        m_currencyReward = m_inviteFriendsReward;
        // Caps the later payout at the invites still left. At 95 of 100 invites with 30 per invite
        // the cap is 150, and the message shows both 30 and 150.
        m_maxCurrencyReward = (m_maxFBInvites - invitedFriendsCount) * m_currencyReward;
        m_currencyRewardType = ECurrencyType.SoftCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_INVITE_FRIENDS_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_INVITE_FRIENDS_MESSAGE"), m_currencyReward, m_maxCurrencyReward);
        Popup_Base.OnClickPositive = SendFBInviteRequest;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    public void FacebookLikeUs()
    {
        m_currencyReward = m_likeFBPageReward;
        m_currencyRewardType = ECurrencyType.SoftCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_LIKE_US_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_LIKE_US_MESSAGE"), m_currencyReward);
        Popup_Base.OnClickPositive = OpenFacebook;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    public void TwitterFollowUs()
    {
        m_currencyReward = m_followTwitterReward;
        m_currencyRewardType = ECurrencyType.SoftCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_FOLLOW_US_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_FOLLOW_US_MESSAGE"), m_currencyReward);
        Popup_Base.OnClickPositive = OpenTwitter;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    public void TellFacebookFriend()
    {
        m_currencyReward = m_tellFriendReward;
        m_currencyRewardType = ECurrencyType.SoftCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_TELL_FRIEND_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_TELL_FRIEND_MESSAGE"), m_currencyReward);
        Popup_Base.OnClickPositive = StartFBShareIntent;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    public void RateGame()
    {
        m_currencyReward = m_rateGameReward;
        m_currencyRewardType = ECurrencyType.SoftCurrency;
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_RATE_GAME_TITLE");
        Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_RATE_GAME_MESSAGE"), m_currencyReward);
        Popup_Base.OnClickPositive = OpenStoreGamePage;
        Popup_Base.OnClickNegative = OnCloseReceiveRewardPopup;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    private void DisplayRewardedVideo()
    {
        // OnRewardedVideoFinished is passed as the completion delegate, and the reward is granted
        // there rather than here.
        SGAdvertising.RewardedVideo.Show(new EventDelegate(OnRewardedVideoFinished));
    }

    /// <summary>
    /// Hides the row, blocks further videos through s_isWatchedVideo, adds the hard currency, shows
    /// the reward popup and saves.
    /// </summary>
    private void OnRewardedVideoFinished()
    {
        m_watchVideo.SetActive(value: false);
        m_grid.Reposition();
        s_isWatchedVideo = true;
        GameData instance = GameData.GetInstance();
        instance.GetPlayerData().AddCurrency(m_currencyRewardType, m_currencyReward);
        GameSceneManager.GetInstance().ShowRewardPopup(m_currencyRewardType, m_currencyReward, null, UpdateTopBar);
        instance.SaveGame();
    }

    /// <summary>
    /// Grants the reward and sets the persistent flag that makes IsRewardAvailable drop this reward
    /// as soon as the link opens, and the save stores both. m_currentAction lets OnApplicationFocus
    /// finish the UI when the player returns.
    /// </summary>
    private void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/Example-Studio-0000000000000000/");
        m_currentAction = Popup_Rewards.EReward.LikeFacebook;
        GameData instance = GameData.GetInstance();
        GameDataPlayer playerData = instance.GetPlayerData();
        playerData.AddCurrency(m_currencyRewardType, m_currencyReward);
        playerData.IsLikedFBPage = true;
        instance.SaveGame();
    }

    /// <summary>
    /// Same flow as OpenFacebook, using the Twitter-followed flag.
    /// </summary>
    private void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
        m_currentAction = Popup_Rewards.EReward.FollowTwitter;
        GameData instance = GameData.GetInstance();
        GameDataPlayer playerData = instance.GetPlayerData();
        playerData.AddCurrency(m_currencyRewardType, m_currencyReward);
        playerData.IsFollowedTwitter = true;
        instance.SaveGame();
    }

    /// <summary>
    /// Same flow as OpenFacebook. The rated flag is stored on GameData itself rather than on the
    /// player data.
    /// </summary>
    private void OpenStoreGamePage()
    {
        Application.OpenURL("market://details?id=com.example.threedefenders2ranger");
        m_currentAction = Popup_Rewards.EReward.RateGame;
        GameData instance = GameData.GetInstance();
        GameDataPlayer playerData = instance.GetPlayerData();
        playerData.AddCurrency(m_currencyRewardType, m_currencyReward);
        instance.HasRatedGame = true;
        instance.SaveGame();
    }

    /// <summary>
    /// Same flow as OpenFacebook, but it starts an Android share intent aimed at Facebook instead
    /// of opening a URL.
    /// </summary>
    private void StartFBShareIntent()
    {
        AndroidSocialGate.StartShareIntent("Share", "I am playing Three Defenders 2 - Ranger. Try this game https://play.google.com/store/apps/details?id=com.example.threedefenders2ranger", "facebook");
        m_currentAction = Popup_Rewards.EReward.TellFBFriend;
        GameData instance = GameData.GetInstance();
        GameDataPlayer playerData = instance.GetPlayerData();
        playerData.AddCurrency(m_currencyRewardType, m_currencyReward);
        playerData.IsToldFBFriend = true;
        instance.SaveGame();
    }

    private void SendFBInviteRequest()
    {
        // Subscribes before sending so the completion event reaches the handler. The handler
        // unsubscribes when it receives a non-null result.
        SPFacebook.OnAppRequestCompleteAction += OnFBInviteRequestCompleteAction;
        SPFacebook.Instance.AppRequest(m_inviteFBFriendMessage);
    }

    /// <summary>
    /// Overload that matches the event's signature and forwards to the main handler with debug off.
    /// </summary>
    private void OnFBInviteRequestCompleteAction(FB_AppRequestResult result)
    {
        OnFBInviteRequestCompleteAction(result, false);
    }

    /// <summary>
    /// Counts the recipients of a successful request, and a failed or null result pays nothing.
    /// With a null result and isDebug set, 30 recipients are assumed. Worked case: 30 per invite,
    /// 20 of 100 already used so the cap is 2400, and 5 recipients pay min(150, 2400) = 150. The
    /// stored count then becomes 25 and the label drops to (100 - 25) * 30 = 2250.
    /// </summary>
    private void OnFBInviteRequestCompleteAction(FB_AppRequestResult result, bool isDebug = false)
    {
        int num = 0;
        if (result != null)
        {
            if (result.IsSucceeded)
            {
                RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction request succeeded");
                RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction ReuqestId: " + result.ReuqestId);
                if (result.Recipients != null)
                {
                    num = result.Recipients.Count;
                }
            }
            else
            {
                RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction request failed");
            }
            SPFacebook.OnAppRequestCompleteAction -= OnFBInviteRequestCompleteAction;
        }
        else if (isDebug)
        {
            num = 30;
        }
        if (num > 0)
        {
            // Capping at m_maxCurrencyReward means recipients beyond the remaining limit earn
            // nothing extra.
            m_currencyReward = Mathf.Min(m_currencyReward * num, m_maxCurrencyReward);
            GameSceneManager.GetInstance().ShowRewardPopup(m_currencyRewardType, m_currencyReward, null, UpdateTopBar);
            GameData instance = GameData.GetInstance();
            GameDataPlayer playerData = instance.GetPlayerData();
            int num2 = playerData.GetInvitedFriendsCount() + num;
            playerData.SetInvitedFriendsCount(num2);
            playerData.AddCurrency(m_currencyRewardType, m_currencyReward);
            // The row hides once the updated count reaches the limit.
            if (num2 >= m_maxFBInvites)
            {
                m_inviteFriends.SetActive(value: false);
                m_grid.Reposition();
            }
            m_inviteFriendsRewardMax = (m_maxFBInvites - num2) * m_inviteFriendsReward;
            m_inviteFriendsRewardLabel.text = m_inviteFriendsRewardMax.ToString();
            instance.SaveGame();
        }
    }

    /// <summary>
    /// Close callback of the reward popup. It updates the top bar with the last granted type and
    /// amount, then runs the same close step as declining.
    /// </summary>
    private void UpdateTopBar()
    {
        m_topBar.UpdateCurrency(m_currencyRewardType, m_currencyReward, 0.5f);
        OnCloseReceiveRewardPopup();
    }

    /// <summary>
    /// Shared close and decline step, which only turns world-map input off.
    /// </summary>
    private void OnCloseReceiveRewardPopup()
    {
        GameScene_WorldMap.SetMapInputEnabled(isEnabled: false);
    }

    /// <summary>
    /// Counts the rewards currently available, or returns 0 at once for players holding the premium
    /// key.
    /// </summary>
    public static int GetAvailableRewardsCount()
    {
        int num = 0;
        if (GameData.GetInstance().HasPremiumKey)
        {
            return 0;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter))
        {
            num++;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.InviteFriends))
        {
            num++;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook))
        {
            num++;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo))
        {
            num++;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend))
        {
            num++;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.RateGame))
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Returns the first available reward in a fixed priority, with Twitter first and RateGame
    /// last, or None when nothing is available.
    /// </summary>
    public static Popup_Rewards.EReward GetAvailableReward()
    {
        if (IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter))
        {
            return Popup_Rewards.EReward.FollowTwitter;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.InviteFriends))
        {
            return Popup_Rewards.EReward.InviteFriends;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook))
        {
            return Popup_Rewards.EReward.LikeFacebook;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo))
        {
            return Popup_Rewards.EReward.RewardedVideo;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend))
        {
            return Popup_Rewards.EReward.TellFBFriend;
        }
        if (IsRewardAvailable(Popup_Rewards.EReward.RateGame))
        {
            return Popup_Rewards.EReward.RateGame;
        }
        return Popup_Rewards.EReward.None;
    }

    /// <summary>
    /// Only the rewarded video ignores network reachability. It needs its feature unlocked, a
    /// played game whose previous result was not a success, an ad ready and no video watched yet.
    /// Every other reward needs a connection, one of its feature flags unlocked and its one-time
    /// flag unset. InviteFriends instead needs fewer stored invites than s_maxFBInvites.
    /// </summary>
    public static bool IsRewardAvailable(Popup_Rewards.EReward reward)
    {
        GameData instance = GameData.GetInstance();
        GameDataPlayer playerData = instance.GetPlayerData();
        GameDataLevelResult getLevelResultData = instance.GetLevelResultData;
        if (reward == Popup_Rewards.EReward.RewardedVideo)
        {
            if (instance.IsFeatureUnlocked("RewardedVideos") && getLevelResultData.PlayedGame && SGAdvertising.RewardedVideo.IsAvailable() && !Popup_Rewards.s_isWatchedVideo && !getLevelResultData.PreviousGameSucceded)
            {
                return true;
            }
        }
        else if (!(Application.internetReachability == NetworkReachability.NotReachable))
        {
            if (reward == Popup_Rewards.EReward.LikeFacebook)
            {
                if ((instance.IsFeatureUnlocked("FacebookLike") || instance.IsFeatureUnlocked("FacebookLike2")) && !playerData.IsLikedFBPage)
                {
                    return true;
                }
            }
            else if (reward == Popup_Rewards.EReward.FollowTwitter)
            {
                if ((instance.IsFeatureUnlocked("TwitterFollow") || instance.IsFeatureUnlocked("TwitterFollow2")) && !playerData.IsFollowedTwitter)
                {
                    return true;
                }
            }
            else if (reward == Popup_Rewards.EReward.InviteFriends)
            {
                if (instance.IsFeatureUnlocked("FacebookInvite"))
                {
                    int invitedFriendsCount = playerData.GetInvitedFriendsCount();
                    if (invitedFriendsCount < Popup_Rewards.s_maxFBInvites)
                    {
                        return true;
                    }
                }
            }
            else if (reward == Popup_Rewards.EReward.TellFBFriend)
            {
                if ((instance.IsFeatureUnlocked("TellFBFriend1") || instance.IsFeatureUnlocked("TellFBFriend2")) && !playerData.IsToldFBFriend)
                {
                    return true;
                }
            }
            else if (reward == Popup_Rewards.EReward.RateGame && (instance.IsFeatureUnlocked("RateGame") || instance.IsFeatureUnlocked("RateGame2")) && !instance.HasRatedGame)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks unlock markers in tier order from 90000 down and returns the first tier that matches.
    /// Several tiers accept either of two level ids, and 1500 is returned when none is unlocked.
    /// </summary>
    private int GetBaseSoftCurrencyReward()
    {
        GameDataLevel levelData = GameData.GetInstance().LevelData;
        if (levelData.IsLevelUnlocked("S6I8"))
        {
            return 90000;
        }
        if (levelData.IsLevelUnlocked("S6I6A") || levelData.IsLevelUnlocked("S6I6B"))
        {
            return 60000;
        }
        if (levelData.IsLevelUnlocked("S6I1"))
        {
            return 40000;
        }
        if (levelData.IsLevelUnlocked("S5DF4A") || levelData.IsLevelUnlocked("S5DF4B"))
        {
            return 20000;
        }
        if (levelData.IsLevelUnlocked("S4EF9A") || levelData.IsLevelUnlocked("S4EF9B"))
        {
            return 13000;
        }
        if (levelData.IsLevelUnlocked("S4EF5A") || levelData.IsLevelUnlocked("S4EF5B"))
        {
            return 7000;
        }
        if (levelData.IsLevelUnlocked("S2S7"))
        {
            return 3000;
        }
        if (levelData.IsLevelUnlocked("S2S3A") || levelData.IsLevelUnlocked("S2S3B"))
        {
            return 2000;
        }
        return 1500;
    }
}
