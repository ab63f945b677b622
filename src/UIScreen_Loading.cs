/*
 * Loading screen that fades in, then carries out a scene change requested through static state.
 * LoadScene stores the target screens, data and callbacks in static fields. OnEnable resets the
 * fade and labels, optionally shows a tip, stops the music playlist and initialises ads and
 * purchases. Once the fade tween finishes, Update opens the first screen, adds the rest, and waits
 * until all are active. It then hides itself or, in click-to-exit mode, waits for OnClickScreen;
 * OnDisable runs the deactivation callback and clears most static settings.
 */
using UnityEngine;
using System.Collections;

public class UIScreen_Loading : SGScene {

    [SerializeField]
    private GameObject m_fade = null;

    [SerializeField]
    private float m_fadeDuration = 0.5f;

    [SerializeField]
    private TweenAlpha m_fadeTween = null;

    [SerializeField]
    private UILabel m_tipLabel = null;
    [SerializeField]
    private UILabel m_continueLabel = null;
    [SerializeField]
    private UILabel m_loadingLabel = null;

    /// <summary>
    /// Static so callers can configure the next load before this screen is enabled.
    /// </summary>
    private static EventDelegate    s_onLoadingStarted  = null;
    private static EventDelegate    s_onLoadingFinished = null;
    private static EventDelegate    s_onScreenDeactive = null;

    private static bool s_isClickToExit = false;
    private static bool s_isLoadScene   = false;
    /// <summary>
    /// Set after the first screen is requested, so the extra screens are added only once.
    /// </summary>
    private static bool s_isLoadAdditiveScenes = false;
    private static bool s_isSceneLoaded = false;
    private static string[]  s_scenesToLoad = null;
    private static Object   s_data          = null;
    private static SSCallBackDelegate s_onSceneActive = null;
    private static SSCallBackDelegate s_onSceneDeactive = null;


    private GameSceneManager m_sceneManager = null;

    private bool m_isFadeInFinished = false;

    /// <summary>
    /// Defaults to true and is restored to true on every disable, so SetShowTip affects only the
    /// next load.
    /// </summary>
    private static bool s_isShowTip = true;

    public override void OnEnable()
    {
        // The fade starts fully opaque with its tween disabled; FadeIn then plays it from 1 to 0.
        m_fadeTween.value = 1.0f;
        m_fade.SetActive(true);
        m_fadeTween.enabled = false;
        m_isFadeInFinished  = false;

        s_isSceneLoaded = false;

        m_sceneManager = GameSceneManager.GetInstance();

        if (s_isShowTip)
        {
            m_tipLabel.gameObject.SetActive(true);
            TipsManager tipsManager = TipsManager.GetInstance();
            if (tipsManager != null)
            {
                m_tipLabel.text = tipsManager.GetRandomTip();
            }
        }
        else
        {
            m_tipLabel.gameObject.SetActive(false);
        }

        m_continueLabel.gameObject.SetActive(false);
        m_loadingLabel.gameObject.SetActive(true);

        FadeIn();

        if (DarkTonic.MasterAudio.MasterAudio.OnlyPlaylistController != null && DarkTonic.MasterAudio.MasterAudio.OnlyPlaylistController.ControllerIsReady)
        {
            DarkTonic.MasterAudio.MasterAudio.StopPlaylist();
        }

        IAPManager iapManager = IAPManager.GetInstance();
        GameData gameData = GameData.GetInstance();
        if (gameData.IsFeatureUnlocked("RewardedVideos") == true)
        {
            SGAdvertising.RewardedVideo.Initialise();
        }

        if (gameData.CanShowInterstitials() == true)
        {
            SGAdvertising.Interstitials.Initialise();
        }

        if (iapManager.IsInitialised() == false)
        {
            iapManager.Initialise();
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (s_onScreenDeactive != null)
        {
            s_onScreenDeactive.Execute();
        }

        // s_onLoadingFinished and s_isLoadAdditiveScenes are not cleared here, so their values
        // carry into the next load.
        s_isSceneLoaded     = false;
        s_scenesToLoad      = null;
        s_onLoadingStarted  = null;
        s_onScreenDeactive  = null;
        s_data              = null;
        s_onSceneActive     = null;
        s_onSceneDeactive   = null;

        s_isShowTip = true;
        s_isClickToExit = false;
        s_isLoadScene = false;

        // Other systems learn that loading ended through this broadcast.
        com.ootii.Messages.MessageDispatcher.SendMessage("OnLoadingScreenFinished");
    }

    private void Update()
    {
        // Nothing happens until the fade finishes, a load is requested and the first name is
        // non-empty; s_isSceneLoaded stops the work repeating after completion.
        if (m_isFadeInFinished && !s_isSceneLoaded && s_scenesToLoad != null && !string.IsNullOrEmpty(s_scenesToLoad[0]))
        {
            if (s_isLoadScene)
            {
                // On the first pass the main screen is requested with its data and callbacks;
                // later frames wait until the manager reports it active.
                m_sceneManager.GoToScreen(s_scenesToLoad[0], s_data, s_onSceneActive, s_onSceneDeactive);
                s_isLoadScene = false;
                s_isLoadAdditiveScenes = true;
            }
            else if (m_sceneManager.IsScreenActive(s_scenesToLoad[0]))
            {
                if (s_isLoadAdditiveScenes)
                {
                    if (s_scenesToLoad.Length > 1)
                    {
                        for (int i = 1; i < s_scenesToLoad.Length; ++i)
                        {
                            m_sceneManager.AddScreen(s_scenesToLoad[i]);
                        }
                    }

                    s_isLoadAdditiveScenes = false;
                }

                // Every extra screen must be active, e.g. with three names the second and third
                // are checked each frame.
                bool isFinished = true;
                if (s_scenesToLoad.Length > 1)
                {
                    for (int i = 1; i < s_scenesToLoad.Length; ++i)
                    {
                        if (!m_sceneManager.IsScreenActive(s_scenesToLoad[i]))
                        {
                            isFinished = false;
                        }
                    }
                }

                if (isFinished)
                {
                    if (!s_isClickToExit)
                    {
                        m_sceneManager.HideLoadingScreen();
                    }
                    else
                    {
                        m_continueLabel.gameObject.SetActive(true);
                        m_loadingLabel.gameObject.SetActive(false);
                    }

                    if (s_onLoadingFinished != null)
                    {
                        s_onLoadingFinished.Execute();
                        s_onLoadingFinished = null;
                    }

                    // Set last, so later frames skip this block and OnClickScreen may now hide the
                    // screen.
                    s_isSceneLoaded = true;
                }
            }
        }
    }

    /// <summary>
    /// Takes effect only in click-to-exit mode after loading has completed.
    /// </summary>
    public void OnClickScreen()
    {
        if (s_isClickToExit && s_isSceneLoaded)
        {
            m_sceneManager.HideLoadingScreen();
        }
    }

    public static void LoadScene(string sceneID, Object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        LoadScene(new string[] { sceneID }, data, onActive, onDeactive);
    }

    /// <summary>
    /// Only records the request; Update acts on it after the fade. The first entry becomes the main
    /// screen and the rest are added.
    /// </summary>
    public static void LoadScene(string[] sceneID, Object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        s_scenesToLoad    = sceneID;
        s_data            = data;
        s_onSceneActive   = onActive;
        s_onSceneDeactive = onDeactive;
        s_isSceneLoaded   = false;
        s_isLoadScene     = true;
    }

    public static void SetOnLoadingStarted(EventDelegate onLoadingStarted)
    {
        s_onLoadingStarted = onLoadingStarted;
    }

    public static void SetOnLoadingFinished(EventDelegate onLoadingFinished)
    {
        s_onLoadingFinished = onLoadingFinished;
    }

    public static void SetOnScreenDeactive(EventDelegate onScreenDeactive)
    {
        s_onScreenDeactive = onScreenDeactive;
    }

    public static void SetShowTip(bool isShowTip)
    {
        s_isShowTip = isShowTip;
    }

    public static void SetClickToExit(bool isClickToExit)
    {
        s_isClickToExit = isClickToExit;
    }

    /// <summary>
    /// Runs the one-shot start callback, then lets Update begin the load.
    /// </summary>
    private void OnFadeTweenInFinished()
    {
        if (s_onLoadingStarted != null)
        {
            s_onLoadingStarted.Execute();
            s_onLoadingStarted = null;
        }

        m_isFadeInFinished = true;
    }

    private void FadeIn()
    {
        m_fadeTween.from = 1.0f;
        m_fadeTween.to = 0.0f;
        m_fadeTween.duration = m_fadeDuration;
        m_fadeTween.delay = 0.1f;
        m_fadeTween.SetOnFinished(new EventDelegate(OnFadeTweenInFinished));
        m_fadeTween.enabled = true;
        m_fadeTween.ResetToBeginning();
        m_fadeTween.PlayForward();

        m_isFadeInFinished = false;
    }

    /// <summary>
    /// Swaps the loading label for the continue prompt after the given delay.
    /// </summary>
    private IEnumerator GoToScreenCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_loadingLabel.gameObject.SetActive(false);
        m_continueLabel.gameObject.SetActive(true);
    }
}
