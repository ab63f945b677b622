/*
 * Shows the end-of-level results popup. OnSet reads the stored level result, resets the labels and
 * the star display, and grants currency, experience and unlocks. OnShow then plays any newly
 * earned star animations before starting a staged reveal of the statistics. The reveal is a chain
 * over m_stats: each Count method animates a number with LeanTween and, when it completes,
 * activates the next row and restarts its TweenScale; CountTotalReward ends the chain by showing
 * the navigation buttons. SkipStats jumps straight to the final values. Restart and Continue may
 * show an interstitial ad first, and the rewarded video gives extra hard currency on a win or a
 * health boost for the retry on a loss.
 */
using UnityEngine;


public class Popup_LevelResults : Popup 
{
    /// <summary>
    /// Duration in seconds of the kills, gold and level tweens and of the top-bar updates; the
    /// base, health and total reward counts use a fixed 1 second instead.
    /// </summary>
    private const float STATS_TWEEN_TIME = 0.5f;
	[SerializeField, Header("General")]
	UILabel m_titleLabel = null;
	[SerializeField]
	UITopBar m_topBar = null;
	[SerializeField]
	GameObject m_skipPanel = null;
	
	[SerializeField, Header("Progress Bar")]
	UISlider m_expBar = null;
	[SerializeField]
	UISprite m_expBarSprite = null;
	[SerializeField]
	Color m_expBarDefaulColour = new Color();
	[SerializeField]
	Color m_expBarMaxLevelColour = new Color();

	[SerializeField, Header("Statistics")]
	UILabel m_killsLabel = null;
	[SerializeField]
	UILabel m_goldLabel = null;
	[SerializeField]
	UILabel m_expLabel = null;
	[SerializeField]
	UILabel m_levelLabel = null;
	[SerializeField]
	UILabel m_baseRewardLabel = null;
	[SerializeField]
	UILabel m_healthRewardLabel = null;
	[SerializeField]
	UILabel m_rewardMultiplierLabel = null;
	[SerializeField]
	UILabel m_totalRewardLabel = null;
	/// <summary>
	/// Statistic rows revealed in order, with indices 0 through 7 addressed directly, so the array
	/// needs at least eight entries. The rows the chain activates must carry a TweenScale, because
	/// those calls don't check for null.
	/// </summary>
	[SerializeField]
	GameObject[] m_stats = null;

	[SerializeField, Header("Navigation")]
	UIButton m_restartButton = null;
	[SerializeField]
	UIButton m_continueButton = null;
	[SerializeField]
	UIButton m_videoAdButton = null;
	[SerializeField]
	UILabel m_videoAdLabel = null;
	[SerializeField]
	UIGrid m_buttonsGrid = null;

	[SerializeField, Header("Stars")]
	UIStar[] m_stars = null;
	[SerializeField]
	float m_starAnimationDelay = 0.5f;
	

    /// <summary>
    /// Once SkipStats sets this, StartShowStatisticsFlow does nothing until OnSet clears it.
    /// </summary>
    bool m_skippedStats = false;
    /// <summary>
    /// False from OnSet until the end of OnShow, so SkipStats ignores taps before the popup is
    /// shown.
    /// </summary>
    bool m_skipStatsAllowed = false;
    /// <summary>
    /// Guards the tutorial check in ShowButtons so it runs only the first time the buttons appear;
    /// OnSet clears it.
    /// </summary>
    bool m_isStatsShown = false;
    /// <summary>
    /// Set once an interstitial or rewarded video has been seen on this popup. After that, Restart
    /// and Continue skip the interstitial gate, so a second press after an ad goes through.
    /// </summary>
    bool m_isSeenInterstitial = false;
    bool m_rewardReceived = false;
    /// <summary>
    /// Holds whole crystals on a win or a health boost on a loss; WatchRewardedVideo computes it
    /// and the video callbacks read it.
    /// </summary>
    float m_videoReward = 0f;
    /// <summary>
    /// Remaining health as a percentage from 0 to 100, shown in front of the health reward.
    /// </summary>
    float m_healthPercentage = 0f;
    
    [SerializeField, Header("Ads")]
    int m_interstitialInterval = 3;
    /// <summary>
    /// Static, so presses of Restart and Continue are counted across every instance of this popup.
    /// It resets to 0 when an interstitial is shown; with an interval of 3, the third counted press
    /// shows the ad.
    /// </summary>
    static int s_interstitialShowAttempts = 0;
    /// <summary>
    /// Tries of this level in the current run. It starts at 1, RestartGame adds 1 and Continue
    /// resets it to 1. It picks the tier of the loss video reward and hides the video button after
    /// the third try.
    /// </summary>
    int m_attempts = 1;

    /// <summary>
    /// Index in m_stars of the star currently animating.
    /// </summary>
    int m_currentStarIndex = 0;
    /// <summary>
    /// Stars still to animate; while this is positive, SkipStats is blocked.
    /// </summary>
    int m_starsToAward = 0;
    
    GameDataLevelResult m_levelResult = null;
    GameDataLevel m_levelData = null;
    GameDataPlayer m_playerData = null;
    LevelDef m_levelDef = null;

	
	/// <summary>
	/// Caches the level result, saved level data, player data and selected level definition, then
	/// hides every stat row and the buttons and fills in the titles and starting values. It must
	/// run before OnShow, which reads the fields set here.
	/// </summary>
	public override void OnSet(object data)
	{
		base.OnSet(data);
        GameData gameData = GameData.GetInstance();
        m_levelResult = gameData.GetLevelResultData;
        m_levelData = gameData.LevelData;
        m_playerData = gameData.GetPlayerData();
        m_levelDef = GameManager.GetInstance().GetSelectedLevelDef();
        m_skipStatsAllowed = false;

        m_currentStarIndex = 0;
        m_starsToAward = 0;
        // Rows are deactivated and their scale tweens disabled so the reveal can restart each one
        // from its beginning.
        for (int i = 0; i < m_stats.Length; i++)
        {
            m_stats[i].SetActive(false);
            TweenScale ts = m_stats[i].GetComponent<TweenScale>();
            if (ts != null)
                ts.enabled = false;
        }
        ShowButtons(false);

        if (m_levelResult.GameSucceeded)
        {
            m_titleLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_VICTORY");
            m_videoAdLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_MORE_CRYSTALS");

            // Stars are read from saved data before AwardPlayer saves this result, so pastStars is
            // the earlier best. Example: 1 earlier star and 3 now gives index 1 and 2 stars to
            // animate, m_stars[1] and then m_stars[2]. An equal or lower count animates nothing.
            int pastStars = m_levelData.GetLevelEarnedStars(m_levelDef.GetID(), (int)GameManager.GetSelectedLevelDifficulty());
            int currentStars = m_levelResult.EarnedStars;
            if (currentStars > pastStars)
            {
                m_currentStarIndex = pastStars;
                m_starsToAward = currentStars - pastStars;
            }
        }
        else
        {
            m_titleLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_LOST");
            m_videoAdLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_BLESSING");
        }

        m_healthPercentage = (m_levelResult.CurrentHealth / m_levelResult.MaxHealth) * 100f;
        // A nonzero percentage under 1, such as 0.75, is shown as 1 so a narrow survival doesn't
        // read 0%; exactly 0 stays 0.
        if (m_healthPercentage < 1f && m_healthPercentage > 0f)
            m_healthPercentage = 1f;
        ResetStats();


        // The label and bar start at the level and experience from before this run; CountLevel or
        // SkipStats move them to the new values.
        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), m_levelResult.PreviousPlayerLevel.ToString());

        float curProgress = 0f;
        // At max level the bar is full and uses the max-level colour. Otherwise it shows previous
        // experience over the amount needed for the next level, so 80 of 100 gives 0.8.
        if (SkillSystem.HasReachedMaxLevel(m_levelResult.PreviousPlayerLevel))
        {
            m_expBarSprite.color = m_expBarMaxLevelColour;
            curProgress = 1f;
        }
        else
        {
            m_expBarSprite.color = m_expBarDefaulColour;
            curProgress = (float)m_levelResult.PreviousExperience / (float)SkillSystem.GetNextLevelExperience(m_levelResult.PreviousPlayerLevel);
        }

        m_expBar.value = curProgress;

        // The health reward reads 0 until CountHealthReward counts it up.
        m_healthRewardLabel.text = (int)m_healthPercentage + "% = 0";
        m_rewardMultiplierLabel.text = m_levelResult.RewardMultiplier.ToString() + "x";
        

        m_skippedStats = false;
        m_isStatsShown = false;
        m_isSeenInterstitial = false;

        // SetUpStars runs before AwardPlayer saves, so it lights only the stars earned earlier and
        // leaves the new ones for OnShow to animate.
        SetUpStars();
        // OnSet can run again for the same popup, but the currency, experience and unlocks are
        // granted at most once per result: m_rewardReceived is cleared only by Restart and Continue.
        AwardPlayer();
    }

    /// <summary>
    /// On a win with new stars, the stars animate first and the statistics reveal starts from
    /// OnStarAnimationEnded; otherwise the reveal starts at once. Skipping is allowed only from the
    /// end of this method.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if (m_levelResult.GameSucceeded)
        {
            if (m_starsToAward > 0)
            {
                // AwardPlayer has already saved this result in OnSet, so the level's star total
                // already includes the new stars.
                UpdateStarsAchievements();
                m_stars[m_currentStarIndex].StartAnimation(m_starAnimationDelay, new EventDelegate(OnStarAnimationEnded));
            }
            else
            {
                StartShowStatisticsFlow();
            }
        }
        else
        {
            StartShowStatisticsFlow();
        }
        
        m_skipStatsAllowed = true;
        
        // Kill, boss, village and difficulty achievements are counted from the cached result.
        UpdateAchievements();
    }

	/// <summary>
	/// An empty override, so the back key does nothing here and the popup is left only through its
	/// buttons.
	/// </summary>
	public override void OnKeyBack()
	{

	}

    /// <summary>
    /// Lights the first N stars, where N is the saved star count for this level and difficulty;
    /// because this runs before AwardPlayer, that count is the earlier best.
    /// </summary>
    void SetUpStars()
    {
        int earnedStars = m_levelData.GetLevelEarnedStars(m_levelDef.GetID(), (int)GameManager.GetSelectedLevelDifficulty());
        for (int i = 0; i < m_stars.Length; i++)
        {
            if (i < earnedStars)
            {
                m_stars[i].SetStarActive(true);
            }
            else
            {
                m_stars[i].SetStarActive(false);

            }
        }
    }

    /// <summary>
    /// Zeroes the counted labels; OnSet sets the health and multiplier labels separately.
    /// </summary>
    void ResetStats()
    {
        m_killsLabel.text = "0";
        m_goldLabel.text = "0";
        m_expLabel.text = "0";
        m_baseRewardLabel.text = "0";
        m_totalRewardLabel.text = "0";
    }

    /// <summary>
    /// Chains the star animations one by one. Each end decrements the count and starts the next
    /// star with no delay, and the last end starts the statistics reveal.
    /// </summary>
    void OnStarAnimationEnded()
    {
        m_starsToAward--;
        if (m_starsToAward > 0)
        {
            m_currentStarIndex++;
            m_stars[m_currentStarIndex].StartAnimation(0f, new EventDelegate(OnStarAnimationEnded));
        }
        else
        {            
            StartShowStatisticsFlow();
        }
    }

    /// <summary>
    /// A press counts toward the interstitial only on a local area network connection and only if
    /// nothing has been seen on this popup yet. When CanShowInterstitial passes, the ad is shown
    /// and the method returns, so the player must press again to restart.
    /// </summary>
    public void RestartGame()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && !m_isSeenInterstitial)
        {
            s_interstitialShowAttempts++;
            if (CanShowInterstitial())
            {
                SGAdvertising.Interstitials.Show();
                m_isSeenInterstitial = true;
                s_interstitialShowAttempts = 0;
                return;
            }
        }

        // A restart counts as another try and clears the reward guard so the next result is
        // awarded.
        m_attempts++;
        m_rewardReceived = false;
        GameManager.GetInstance().OnRestart();
        GameSceneManager.GetInstance().RestartGameplayScene(m_levelDef);
        Close();
    }
    
    /// <summary>
    /// Uses the same interstitial gate as RestartGame but without the network check. It then resets
    /// the try count, closes the popup and goes to the world scene.
    /// </summary>
    public void Continue()
    {
        if (!m_isSeenInterstitial)
        {
            s_interstitialShowAttempts++;
            if (CanShowInterstitial())
            {
                SGAdvertising.Interstitials.Show();
                m_isSeenInterstitial = true;
                s_interstitialShowAttempts = 0;
                return;
            }
        }
        m_attempts = 1;
        m_rewardReceived = false;
        GameManager.GetInstance().OnExit();
        Close();
        GameSceneManager.GetInstance().GoToWorldScene();
    }

    /// <summary>
    /// Works out the reward and shows a confirmation popup through the static Popup_Base fields,
    /// which must be set before ShowPopup; the video plays only if the player confirms. On a win
    /// the reward is the total reward divided by 1.8 and truncated, so 100 gives 55.
    /// </summary>
    public void WatchRewardedVideo()
    {
        if (m_levelResult.GameSucceeded)
        {
            m_videoReward = (int)(m_levelResult.RewardTotal / 1.8f);
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_EXTRA_CRYSTALS_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_EXTRA_CRYSTALS_MESSAGE"), m_videoReward);
        }
        else
        {
            Player player = GameManager.GetInstance().GetPlayer();
            float missingHealth = (int)(player.MaxHealth - m_videoReward);
            
            // The boost is a share of missingHealth that grows with the try count: 20%, 30% or 40%
            // for tries 1 to 3, rounded up, so 150 at try 2 gives 45. From try 4 the value is left
            // unchanged, and ShowButtons no longer offers the button then.
            if (m_attempts == 1)
                m_videoReward = Mathf.CeilToInt(missingHealth * 20 / 100);
            else if (m_attempts == 2)
                m_videoReward = Mathf.CeilToInt(missingHealth * 30 / 100);
            else if (m_attempts == 3)
                m_videoReward = Mathf.CeilToInt(missingHealth * 40 / 100);

            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_FREE_BLESSING_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_FREE_BLESSING_MESSAGE"), m_videoReward);
        }
        Popup_Base.OnClickPositive = ActuallyShowRewardedVideo;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    /// <summary>
    /// This is the confirmation's positive-button handler; RewardedVideoFinished runs when the
    /// video's delegate fires.
    /// </summary>
    void ActuallyShowRewardedVideo()
    {
        SGAdvertising.RewardedVideo.Show(new EventDelegate(RewardedVideoFinished));
    }

    /// <summary>
    /// Hides the video button so it is used at most once per popup and shows a single-button popup
    /// announcing the reward. It also marks the popup as seen so no interstitial follows. The win
    /// reward is credited and saved here; the popup's button only animates the top bar on a win or
    /// restarts with the boost on a loss.
    /// </summary>
    void RewardedVideoFinished()
    {
        m_videoAdButton.gameObject.SetActive(false);
        m_buttonsGrid.Reposition();

        if (m_levelResult.GameSucceeded)
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_REWARD_CRYSTALS_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_REWARD_CRYSTALS_MESSAGE"), m_videoReward);
            Popup_Base.OnClickPositive = GiveVideoRewardCurrency;
        }
        else
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_REWARD_BLESSING_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_REWARD_BLESSING_MESSAGE"), m_videoReward);
            Popup_Base.OnClickPositive = EnterGameWithVideoReward;
        }
        Popup_Base.SingleButton = true;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
        m_isSeenInterstitial = true;
        GameData gameData = GameData.GetInstance();
        // The reward is credited as hard currency on a win only; on a loss it is the health boost.
        if (m_levelResult.GameSucceeded)
            m_playerData.AddCurrency(ECurrencyType.HardCurrency, (int)m_videoReward);
        gameData.SaveGame();
    }

    /// <summary>
    /// Display only: RewardedVideoFinished has already added the currency.
    /// </summary>
    void GiveVideoRewardCurrency()
    {
        m_topBar.UpdateCurrency(ECurrencyType.HardCurrency, (int)m_videoReward, STATS_TWEEN_TIME);
    }

    /// <summary>
    /// Sets the boost for the next run and marks the popup as seen so RestartGame goes straight to
    /// the restart without an interstitial.
    /// </summary>
    void EnterGameWithVideoReward()
    {
        Player.SetHealthBoost(m_videoReward);
        m_isSeenInterstitial = true;
        RestartGame();
    }

    /// <summary>
    /// Ignored while stars are still animating or before OnShow. Otherwise it shows the buttons and
    /// every row at full scale, and writes the final values straight into the labels and the bar.
    /// </summary>
    public void SkipStats()
    {
        if (m_starsToAward > 0)
            return;

        if (!m_skipStatsAllowed)
            return;

        m_skippedStats = true;
        // cancelAll stops every LeanTween tween, not only this popup's, so any counting chain in
        // progress halts here.
        LeanTween.cancelAll();
        ShowButtons();

        for (int i = 0; i < m_stats.Length; i++)
        {
            m_stats[i].SetActive(true);
            TweenScale ts = m_stats[i].GetComponent<TweenScale>();
            if (ts != null)
                ts.enabled = false;
            m_stats[i].transform.localScale = Vector3.one;
        }

        // Update and set the data of statistics.
        m_killsLabel.text = m_levelResult.EnemiesKilled.ToString();
        m_goldLabel.text = m_levelResult.EarnedSoftCurrency.ToString();
        m_expLabel.text = m_levelResult.EarnedExperience.ToString();
        m_baseRewardLabel.text = m_levelResult.BaseReward.ToString();
        m_healthRewardLabel.text = (int)m_healthPercentage + "% = " + m_levelResult.HealthReward.ToString();
        m_rewardMultiplierLabel.text = m_levelResult.RewardMultiplier.ToString() + "x";
        m_totalRewardLabel.text = m_levelResult.RewardTotal.ToString();

        // At most one level-up is applied. Example: 80 previous plus 50 earned against 100 needed
        // gives one level more with 30 carried, and the bar shows 30 over the next level's
        // requirement.
        int experience = m_levelResult.PreviousExperience + m_levelResult.EarnedExperience;
        int currentLevel = m_levelResult.PreviousPlayerLevel;
        float curProgress = 0f;
        if (SkillSystem.HasReachedMaxLevel(currentLevel))
        {
            m_expBarSprite.color = m_expBarMaxLevelColour;
            curProgress = 1f;
        }
        else
        {
            int nextLevelExperience = SkillSystem.GetNextLevelExperience(currentLevel);
            if (experience >= nextLevelExperience)
            {
                experience -= nextLevelExperience;
                currentLevel++;
                nextLevelExperience = SkillSystem.GetNextLevelExperience(currentLevel);
            }

            if (SkillSystem.HasReachedMaxLevel(currentLevel))
            {
                m_expBarSprite.color = m_expBarMaxLevelColour;
                curProgress = 1f;
            }
            else
            {
                m_expBarSprite.color = m_expBarDefaulColour;
                curProgress = (float)experience / (float)nextLevelExperience;
            }
        }
        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), currentLevel.ToString());
        m_expBar.value = curProgress;              

        int softCurrency = m_levelResult.PreviousSoftCurrency;
        int hardCurrency = m_levelResult.PreviousHardCurrency;
        // The top bar counts from the previous balances to the previous balance plus what was
        // earned; hard currency adds the total reward.
        m_topBar.AnimateCurrency(ECurrencyType.SoftCurrency, softCurrency, 
            softCurrency +  m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME);
        m_topBar.AnimateCurrency(ECurrencyType.HardCurrency, hardCurrency, 
            hardCurrency + m_levelResult.RewardTotal, STATS_TWEEN_TIME);

        // Level achievements are checked against the level shown after the skip.
        UpdateLevelUpAchievements(currentLevel);
    }

    /// <summary>
    /// On any result, adds the total reward as hard currency, plus soft currency and experience. On
    /// a win it also records level progress, and it then saves.
    /// </summary>
    void AwardPlayer()
    {
        if (m_rewardReceived)
            return;
        m_rewardReceived = true;
        GameData godhoodData = GameData.GetInstance();

        m_playerData.AddCurrency(ECurrencyType.HardCurrency, m_levelResult.RewardTotal);
        m_playerData.AddCurrency(ECurrencyType.SoftCurrency, m_levelResult.EarnedSoftCurrency);
        m_playerData.AddExperience(m_levelResult.EarnedExperience);
        if (m_levelResult.GameSucceeded)
        {
            EDifficulty currentDifficulty = GameManager.GetSelectedLevelDifficulty();
            // Unlocks the next difficulty by enum value, so a win on difficulty 1 unlocks
            // difficulty 2; VeryHard unlocks no further difficulty.
            if (currentDifficulty != EDifficulty.VeryHard && !m_levelData.IsLevelUnlocked(m_levelDef.GetID(), (int)currentDifficulty + 1))
            {
                m_levelData.UnlockLevel(m_levelDef.GetID(), (int)currentDifficulty + 1);
            }

            // This check runs before SetLevelCompleted below, so the levels listed by
            // GetUnlockLevels are unlocked on the first completion only.
            if (!m_levelData.IsLevelCompleted(m_levelDef.GetID()))
            {
                m_levelData.UnlockLevel(m_levelDef.GetUnlockLevels());
            }

            m_levelData.SetLevelCompleted(m_levelDef.GetID(), m_levelResult.EarnedStars, (int)currentDifficulty);
        }
        
        godhoodData.SaveGame();
    }
    
    /// <summary>
    /// Starts the reveal by activating row 0 and restarting its TweenScale; the Count methods carry
    /// it on from there.
    /// </summary>
    void StartShowStatisticsFlow()
    {
        if (!m_skippedStats)
        {
            m_stats[0].SetActive(true);
            TweenScale ts = m_stats[0].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();
        }
    }

    /// <summary>
    /// Counts the kills label up from 0, ignoring the time scale so it still runs while the game is
    /// paused. On completion it stops all tweens and reveals row 1.
    /// </summary>
    public void CountKills()
    {
        LeanTween.value(gameObject, 0f, m_levelResult.EnemiesKilled, STATS_TWEEN_TIME).setIgnoreTimeScale(true).setOnUpdate((float val) =>
        {
            int value = (int)val;
            m_killsLabel.text = value.ToString();
        }).setOnComplete(() =>
        {
            LeanTween.cancelAll();
            m_stats[1].SetActive(true);
            TweenScale ts = m_stats[1].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();
        });
    }

    /// <summary>
    /// Follows the same pattern for soft currency but reveals rows 2 and 3 together; the top bar
    /// updates in parallel over the same duration.
    /// </summary>
    public void CountGold()
    {
        LeanTween.value(gameObject, 0f, m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME).setIgnoreTimeScale(true).setOnUpdate((float val) =>
        {
            int value = (int)val;
            m_goldLabel.text = value.ToString();
        }).setOnComplete(() =>
        {
            LeanTween.cancelAll();
            m_stats[2].SetActive(true);
            m_stats[3].SetActive(true);
            TweenScale ts = m_stats[2].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();

            TweenScale ts2 = m_stats[3].GetComponent<TweenScale>();
            ts2.enabled = true;
            ts2.ResetToBeginning();
        });
        m_topBar.UpdateCurrency(ECurrencyType.SoftCurrency, m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME);
    }

    /// <summary>
    /// Only counts the experience label; its completion does nothing.
    /// </summary>
    public void CountExperience()
    {
        LeanTween.value(gameObject, 0f, m_levelResult.EarnedExperience, STATS_TWEEN_TIME).setIgnoreTimeScale(true).setOnUpdate((float val) =>
        {
            int value = (int)val;
            m_expLabel.text = value.ToString();
        }).setOnComplete(() =>        
        {
        });
    }

    /// <summary>
    /// Animates the bar from the previous progress toward the new one, capped at 1. If the level
    /// was crossed, the completion raises the shown level and checks level achievements. It then
    /// either fills the bar at max level or runs a second tween from 0 to the carried experience,
    /// and reveals row 4 when the last tween ends.
    /// </summary>
    public void CountLevel()
    {
        int currentLevel = m_levelResult.PreviousPlayerLevel;
        if (SkillSystem.HasReachedMaxLevel(currentLevel))
        {
            m_stats[4].SetActive(true);
            TweenScale ts = m_stats[4].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();
            return;
        }

        int nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentLevel);
        float from = (float)m_levelResult.PreviousExperience / (float)nextLevelExpRequired;
        float to = (float)(m_levelResult.PreviousExperience + m_levelResult.EarnedExperience) / (float)nextLevelExpRequired;
        // Example: 80 previous, 50 earned and 100 needed move the bar from 0.8 to 1 and carry 30;
        // with 120 needed next, the second tween runs from 0 to 0.25.
        int remainingExperience = (m_levelResult.PreviousExperience + m_levelResult.EarnedExperience) - nextLevelExpRequired;

        bool reachedNextLevel = false;
        if (to >= 1)
        {
            reachedNextLevel = true;
            to = 1f;
        }
        LeanTween.value(gameObject, from, to, STATS_TWEEN_TIME).setIgnoreTimeScale(true).setOnUpdate((float val) =>
        {
            m_expBar.value = val;
        }).setOnComplete(() =>
        {
            if (reachedNextLevel)
            {
                currentLevel++;
                m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), currentLevel.ToString());
                UpdateLevelUpAchievements(currentLevel);
                if (SkillSystem.HasReachedMaxLevel(currentLevel))
                {
                    m_expBarSprite.color = m_expBarMaxLevelColour;
                    m_expBar.value = 1f;
                    m_stats[4].SetActive(true);
                    TweenScale ts = m_stats[4].GetComponent<TweenScale>();
                    ts.enabled = true;
                    ts.ResetToBeginning();
                    return;
                }
                m_expBarSprite.color = m_expBarDefaulColour;
                nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentLevel);
                from = 0;
                to = (float)remainingExperience / (float)nextLevelExpRequired;
                LeanTween.value(gameObject, from, to, STATS_TWEEN_TIME).setIgnoreTimeScale(true).setOnUpdate((float val) =>
                {
                    m_expBar.value = val;
                }).setOnComplete(() =>
                {
                    m_stats[4].SetActive(true);
                    TweenScale ts = m_stats[4].GetComponent<TweenScale>();
                    ts.enabled = true;
                    ts.ResetToBeginning();
                });
            }
            else
            {
                m_stats[4].SetActive(true);
                TweenScale ts = m_stats[4].GetComponent<TweenScale>();
                ts.enabled = true;
                ts.ResetToBeginning();
            }
        });
        // The top bar gets the earned experience at once, alongside the bar tweens.
        m_topBar.UpdateExperience(m_levelResult.EarnedExperience);
    }

    /// <summary>
    /// Counts the base reward over one second, then reveals row 5.
    /// </summary>
    public void CountBaseReward()
    {
        int val = m_levelResult.BaseReward;
        LeanTween.value(gameObject, 0f, val, 1f).setIgnoreTimeScale(true).setOnUpdate((float value) =>
        {
            int newValue = (int)value;
            m_baseRewardLabel.text = newValue.ToString();
        }).setOnComplete(() =>
        {
            m_stats[5].SetActive(true);
            TweenScale ts = m_stats[5].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();
        });
    }

    /// <summary>
    /// Counts the health reward over one second, keeping the percentage prefix, then reveals row 6;
    /// it reads the result straight from GameData.
    /// </summary>
    public void CountHealthReward()
    {
        GameDataLevelResult levelResult = GameData.GetInstance().GetLevelResultData;
        int val = levelResult.HealthReward;
        LeanTween.value(gameObject, 0f, val, 1f).setIgnoreTimeScale(true).setOnUpdate((float value) =>
        {
            int newValue = (int)value;
            m_healthRewardLabel.text = (int)m_healthPercentage + "% = " + newValue.ToString();
        }).setOnComplete(() =>
        {
            m_stats[6].SetActive(true);
            TweenScale ts = m_stats[6].GetComponent<TweenScale>();
            ts.enabled = true;
            ts.ResetToBeginning();
        });
    }

    /// <summary>
    /// Reveals row 7 without counting anything.
    /// </summary>
    public void DisplayTotalReward()
    {
        m_stats[7].SetActive(true);
        TweenScale ts = m_stats[7].GetComponent<TweenScale>();
        ts.enabled = true;
        ts.ResetToBeginning();
    }

    /// <summary>
    /// The last step of the reveal: counts the total over one second, updates the top bar's hard
    /// currency and shows the buttons on completion.
    /// </summary>
    public void CountTotalReward()
    {
        GameDataLevelResult levelResult = GameData.GetInstance().GetLevelResultData;
        int val = levelResult.RewardTotal;
        LeanTween.value(gameObject, 0f, val, 1f).setIgnoreTimeScale(true).setOnUpdate((float value) =>
        {
            int newValue = (int)value;
            m_totalRewardLabel.text = newValue.ToString();
        }).setOnComplete(() =>
        {
            ShowButtons();
        });
        m_topBar.UpdateCurrency(ECurrencyType.HardCurrency, levelResult.RewardTotal, STATS_TWEEN_TIME);
    }

    /// <summary>
    /// Picks the world by its scene ID and adds the kills to that world's kill achievements. On a
    /// win it also counts the boss when the level def has a boss prefab, and a first completion
    /// when the result says the level was not completed before. An unknown world ID gets the
    /// general achievements only.
    /// </summary>
    void UpdateAchievements()
    {
        SGAchievementsManager achievements = SGAchievementsManager.Instance;
        if (m_levelData.GetCurrentWorldID() == "Scene_Forest")
        {
            achievements.IncrementProgress("kill_goblins_forest1", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_goblins_forest2", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_goblins_forest3", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                    achievements.IncrementProgress("kill_boss_forest", 1);
                if (!m_levelResult.IsLevelCompleted)
                    achievements.IncrementProgress("save_all_villages_forest", 1);
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_Swamp")
        {
            achievements.IncrementProgress("kill_monsters_swamp1", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_monsters_swamp2", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_monsters_swamp3", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                    achievements.IncrementProgress("kill_boss_swamp", 1);
                // Spell use is read from GameManager rather than from the result.
                if (!GameManager.GetInstance().UsedSpell)
                    SGAchievementsManager.Instance.IncrementProgress("complete_swamp_no_spells", 1);
                if (!m_levelResult.IsLevelCompleted)
                    achievements.IncrementProgress("save_all_villages_swamp", 1);
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_ElvenForest")
        {
            achievements.IncrementProgress("kill_monsters_elvenforest1", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_monsters_elvenforest2", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                    achievements.IncrementProgress("kill_boss_elvenforest", 1);
                if (!m_levelResult.IsLevelCompleted)
                    achievements.IncrementProgress("save_all_villages_elvenforest", 1);
                // Counts a no-damage clear only when the final health equals the maximum.
                if (m_levelResult.CurrentHealth == m_levelResult.MaxHealth)
                    achievements.IncrementProgress("complete_level_no_damage", 1);
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_DeadForest")
        {
            achievements.IncrementProgress("kill_monsters_deadforest1", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_monsters_deadforest2", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                    achievements.IncrementProgress("kill_boss_deadforest", 1);
                if (!m_levelResult.IsLevelCompleted)
                    achievements.IncrementProgress("save_all_villages_deadforest", 1);
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_Inferno")
        {
            achievements.IncrementProgress("kill_monsters_inferno1", m_levelResult.EnemiesKilled);
            achievements.IncrementProgress("kill_monsters_inferno2", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                    achievements.IncrementProgress("kill_boss_inferno", 1);
                if (!m_levelResult.IsLevelCompleted)
                    achievements.IncrementProgress("save_all_villages_inferno", 1);
            }
        }

        // General kill achievements.
        achievements.IncrementProgress("kill_total1", m_levelResult.EnemiesKilled);
        achievements.IncrementProgress("kill_total2", m_levelResult.EnemiesKilled);
        achievements.IncrementProgress("kill_total3", m_levelResult.EnemiesKilled);
        achievements.IncrementProgress("kill_total4", m_levelResult.EnemiesKilled);
        achievements.IncrementProgress("kill_total5", m_levelResult.EnemiesKilled);
        achievements.IncrementProgress("kill_total6", m_levelResult.EnemiesKilled);

        // Village and very hard achievements count on wins only.
        if (m_levelResult.GameSucceeded)
        {            
            if (!m_levelResult.IsLevelCompleted)
            {
                achievements.IncrementProgress("save_villages1", 1);
                achievements.IncrementProgress("save_villages2", 1);
                achievements.IncrementProgress("save_villages3", 1);
                achievements.IncrementProgress("save_villages4", 1);
                achievements.IncrementProgress("save_villages5", 1);
                achievements.IncrementProgress("save_villages6", 1);
            }

            if (GameManager.GetSelectedLevelDifficulty() == EDifficulty.VeryHard)
                achievements.IncrementProgress("complete_very_hard", 1);
        }
    }

    /// <summary>
    /// The thresholds are cumulative, so level 20 increments the first three.
    /// </summary>
    void UpdateLevelUpAchievements(int playerLevel)
    {
        SGAchievementsManager achievements = SGAchievementsManager.Instance;
        if (playerLevel >= 5)
            achievements.IncrementProgress("achieve_level1", 1);
        if (playerLevel >= 10)
            achievements.IncrementProgress("achieve_level2", 1);
        if (playerLevel >= 20)
            achievements.IncrementProgress("achieve_level3", 1);
        if (playerLevel >= 35)
            achievements.IncrementProgress("achieve_level4", 1);
        if (playerLevel >= 50)
            achievements.IncrementProgress("achieve_level5", 1);

    }

    /// <summary>
    /// Runs only when new stars were earned; once the level's total earned stars reach 9, each
    /// max-stars tier gets one more step.
    /// </summary>
    void UpdateStarsAchievements()
    {
        if(m_levelData.GetLevelTotalEarnedStars(m_levelDef.GetID()) >= 9)
        {
            SGAchievementsManager achievements = SGAchievementsManager.Instance;
            achievements.IncrementProgress("complete_levels_max_stars1", 1);
            achievements.IncrementProgress("complete_levels_max_stars2", 1);
            achievements.IncrementProgress("complete_levels_max_stars3", 1);
            achievements.IncrementProgress("complete_levels_max_stars4", 1);
            achievements.IncrementProgress("complete_levels_max_stars5", 1);
        }

    }

    /// <summary>
    /// With false, hides Restart and Continue and shows the skip panel; with true, does the
    /// opposite and may start the first tutorial. The video button is hidden every time and then
    /// shown only when rewarded videos are unlocked and available, on a win or on a loss within the
    /// first three tries.
    /// </summary>
    void ShowButtons(bool isShow = true)
    {
        GameData gameData = GameData.GetInstance();
        m_restartButton.gameObject.SetActive(isShow);
        m_continueButton.gameObject.SetActive(isShow);
        m_videoAdButton.gameObject.SetActive(false);
        m_skipPanel.SetActive(!isShow);
        if (isShow)
        {
            // The tutorial step runs only the first time the buttons appear on this screen, and
            // only while S1F1 had not been completed before this result (AwardPlayer has already
            // saved the completion on a win, so the result's flag is read, not the saved state).
            if (!m_isStatsShown)
            {
                // If player comes into this screen for the first time and the current level is "Forest 1", start the matching tutorial.
                if (m_levelDef.GetID() == "S1F1" && !m_levelResult.IsLevelCompleted)
                {
                    TutorialManager tutorialManager = TutorialManager.GetInstance();

                    if (m_levelResult.GameSucceeded)
                    {
                        TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial2_forest1_continue");
                        tutorialSequence.Reset();
                        tutorialManager.StartTutorial("tutorial2_forest1_continue");
                    }
                    else
                    {
                        TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial4_forest1_restart");
                        tutorialSequence.Reset();
                        tutorialManager.StartTutorial("tutorial4_forest1_restart");
                    }
                }
                m_isStatsShown = true;
            }
            

            if (gameData.IsFeatureUnlocked("RewardedVideos") && SGAdvertising.RewardedVideo.IsAvailable())
            {
                if (m_levelResult.GameSucceeded)
                {
                    m_videoAdButton.gameObject.SetActive(true);
                }
                else
                {
                    if (m_attempts <= 3)
                        m_videoAdButton.gameObject.SetActive(true);

                }
            }
        }

        // Re-lays out the grid after buttons were shown or hidden.
        m_buttonsGrid.Reposition();
    }

    /// <summary>
    /// True only when nothing has been seen on this popup and game data allows cross-promotion.
    /// </summary>
    bool CanShowCrossPromotion()
    {
        GameData gameData = GameData.GetInstance();
        return !m_isSeenInterstitial && gameData.CanShowCrossPromotion();
    }

    /// <summary>
    /// All three must hold: enough counted presses, game data allows interstitials, and an
    /// interstitial is available.
    /// </summary>
    bool CanShowInterstitial()
    {
        GameData gameData = GameData.GetInstance();
        return s_interstitialShowAttempts >= m_interstitialInterval && gameData.CanShowInterstitials() &&
            SGAdvertising.Interstitials.IsAvailable();
    }

}
