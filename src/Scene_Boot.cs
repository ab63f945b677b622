/*
 * Runs the boot splash. On enable the logo is hidden and a fade-in tween is prepared. On show the
 * fade starts and a Google Play sign-in is requested. When the fade-in finishes, the same tween is
 * reconfigured to fade out after m_duration seconds, and when that ends the logo is hidden and the
 * main menu is loaded.
 */
using Fabric.Crashlytics;
using RENNOTIA.Debugging;
using RENNOTIA.Social;
using UnityEngine;


public class Scene_Boot : SGScene
{
	public override void Awake()
	{
		// The crash reporter's debug mode follows whether this is a debug build.
		Crashlytics.SetDebugMode(RENNOTIA.Debugging.Debug.IsDebugBuild());
		SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		if (this.m_logoTween == null)
		{
			// The tween is looked up once and reused on later enables.
			this.m_logoTween = this.m_logo.GetComponent<TweenAlpha>();
		}
		this.m_logo.GetComponent<UITexture>().alpha = 0f;
		this.m_logo.SetActive(false);
		this.m_logoTween.enabled = false;
		this.m_logoTween.from = 0f;
		this.m_logoTween.to = 1f;
		this.m_logoTween.duration = this.m_fadeInDuration;
		// The fade-in waits a fixed 1.5 s; with default values the logo is fully visible at 2.5 s.
		this.m_logoTween.delay = 1.5f;
		this.m_logoTween.SetOnFinished(new EventDelegate(new EventDelegate.Callback(this.OnLogoTweenIntroFinished)));
		Time.timeScale = 1f;
	}

	public override void OnShow()
	{
		base.OnShow();
		this.m_logo.SetActive(true);
		this.m_logoTween.enabled = true;
		this.m_logoTween.PlayForward();
		GooglePlayManager.Instance.SignIn(false, null);
	}

	private void OnLogoTweenIntroFinished()
	{
		this.m_logoTween.from = 1f;
		this.m_logoTween.to = 0f;
		this.m_logoTween.duration = this.m_fadeOutDuration;
		this.m_logoTween.delay = this.m_duration;
		// ResetToBeginning rewinds the tween so PlayForward runs the new 1-to-0 range from its
		// start.
		this.m_logoTween.ResetToBeginning();
		this.m_logoTween.PlayForward();
		// Replacing the finish callback sends the next completion to the outro instead of
		// restarting the intro.
		this.m_logoTween.SetOnFinished(new EventDelegate(new EventDelegate.Callback(this.OnLogoTweenOutroFinished)));
	}

	private void OnLogoTweenOutroFinished()
	{
		this.m_logoTween.enabled = false;
		this.m_logo.SetActive(false);
		GameSceneManager.GetInstance().LoadMainMenu();
	}

	[SerializeField]
	private GameObject m_logo;

	private TweenAlpha m_logoTween;

	[SerializeField]
	private float m_duration = 1.5f;

	[SerializeField]
	private float m_fadeInDuration = 1f;

	[SerializeField]
	private float m_fadeOutDuration = 1f;
}
