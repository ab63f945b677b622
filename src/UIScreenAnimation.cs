/*
 * Plays an optional "in" or "out" clip on the object's legacy Animation component and fires a
 * one-shot callback once that clip stops. PlayAnimIn and PlayAnimOut register the clip on the
 * component, creating the component if it is absent, restart playback and set the state to Show or
 * Hide. Update then polls each frame until the clip is no longer playing, returns to Idle, clears
 * the playing flag, and invokes and drops the callback. SetOnFinished must be called before the
 * clip ends, since the callback is cleared after one use.
 */
using UnityEngine;

public class UIScreenAnimation : MonoBehaviour
{
    /// <summary>
    /// Idle means no completion is being watched; Show and Hide select which clip Update polls.
    /// </summary>
    private enum EState
    {
        Idle = 0,
        Show = 1,
        Hide = 2
    }

	/// <summary>
	/// Either clip may be left null: playback is skipped and the finish callback fires on the next
	/// Update.
	/// </summary>
	[SerializeField] private AnimationClip m_animClipIn = null;
	[SerializeField] private AnimationClip m_animClipOut = null;

    /// <summary>
    /// Held until the watched clip ends, then invoked once and cleared, so each registration fires
    /// at most one time.
    /// </summary>
    private OnFinished m_onFinished = null;
    public delegate void OnFinished();

    /// <summary>
    /// These timing fields serve AnimationUpdate, which advances m_AccumTime by m_DeltaTime to
    /// scrub m_CurrState by hand.
    /// </summary>
    protected float m_TimeAtLastFrame = 0.0f;
    protected float m_TimeAtCurrentFrame = 0.0f;
    protected float m_DeltaTime = 0.0f;
    protected float m_AccumTime = 0.0f;

    protected AnimationState m_CurrState = null;
    protected bool m_IsPlaying = false;
    protected bool m_IsEndAnim = false;

    private EState m_state = EState.Idle;

    private Animation m_cachedAnimation = null;

	public UIScreenAnimation()
    {
    }

    private void Awake()
    {
        // May be null here; PlayPrepare adds a component on first play in that case.
        m_cachedAnimation = GetComponent<Animation>();
    }

    private void OnEnable()
    {
    }

    public void Reset()
    {
    }

    private void Update()
    {
        switch (m_state)
        {
            case EState.Show:
                // Completion is checked by clip name, so the clip stopping for any reason counts
                // as finished.
                if (m_animClipIn == null || !m_cachedAnimation.IsPlaying(m_animClipIn.name))
                {
                    m_state = EState.Idle;
                    m_IsEndAnim = true;
                    m_IsPlaying = false;
                    if (m_onFinished != null)
                    {
                        m_onFinished();
                        m_onFinished = null;
                    }
                }
                break;
            case EState.Hide:
                if (m_animClipOut == null || !m_cachedAnimation.IsPlaying(m_animClipOut.name))
                {
                    m_state = EState.Idle;
                    m_IsEndAnim = true;
                    m_IsPlaying = false;
                    if (m_onFinished != null)
                    {
                        m_onFinished();
                        m_onFinished = null;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Scrubs m_CurrState manually: accumulated time over clip length gives normalizedTime, e.g.
    /// 0.25 s into a 1 s clip gives 0.25. Once the time reaches the length it is clamped, the end
    /// flag is set and the callback fires; the next call disables the state.
    /// </summary>
    private void AnimationUpdate()
    {
        if (m_IsEndAnim == true)
        {
            m_CurrState.enabled = false;
            m_IsPlaying = false;
            return;
        }

        m_AccumTime += m_DeltaTime;

        if (m_AccumTime >= m_CurrState.length)
        {
            m_AccumTime = m_CurrState.length;
            m_IsEndAnim = true;

            if (m_onFinished != null)
            {
                m_onFinished();
                m_onFinished = null;
            }
        }

        m_CurrState.normalizedTime = m_AccumTime / m_CurrState.length;
    }

    public void PlayAnimIn()
    {
        Play(m_animClipIn);
        // Set after Play, so a null clip still leaves the state at Show, which Update treats as
        // finished.
        m_state = EState.Show;
    }

    public void PlayAnimOut()
    {
        Play(m_animClipOut);
        m_state = EState.Hide;
    }

    public bool IsPlaying()
    {
        return m_IsPlaying;
    }

    public void SetOnFinished(OnFinished onFinished)
    {
        m_onFinished = onFinished;
    }

    /// <summary>
    /// Stop comes before Play so a clip still running from the other direction does not linger.
    /// With no clip nothing plays, and Update reports it finished.
    /// </summary>
    private void Play(AnimationClip anim)
    {
        PlayPrepare(anim);
        if (anim == null)
        {
            return;
        }
        m_cachedAnimation.Stop();
        PlayAnimation(anim.name);
    }

    /// <summary>
    /// Starts playback and samples at time zero so the object takes the clip's first pose.
    /// </summary>
    private void PlayOnlyZeroFrame(AnimationClip anim)
    {
        PlayPrepare(anim);

        m_cachedAnimation.Play();
        m_cachedAnimation[anim.name].time = 0.0f;
        m_cachedAnimation.Sample();
    }

    /// <summary>
    /// Ensures an Animation component exists with auto-play off and culling set to always animate,
    /// registers the clip under its own name, and makes it the default clip; a null clip returns
    /// before any of this.
    /// </summary>
    private void PlayPrepare(AnimationClip anim)
    {
        if (anim == null)
        {
            return;
        }

        if (m_cachedAnimation == null)
        {
            m_cachedAnimation = gameObject.AddComponent<Animation>();
            m_cachedAnimation.playAutomatically = false;
            m_cachedAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
        }

        // Registration is keyed by name, so a second clip with an already registered name is not
        // added.
        if (m_cachedAnimation.GetClip(anim.name) == null)
        {
            m_cachedAnimation.AddClip(anim, anim.name);
        }

        m_cachedAnimation.clip = anim;
    }

    /// <summary>
    /// Flags are set before Play, so IsPlaying reports true from this call onward.
    /// </summary>
    private void PlayAnimation(string clip)
    {
        m_IsEndAnim = false;
        m_IsPlaying = true;

		m_cachedAnimation.Play(clip);
    }
}
