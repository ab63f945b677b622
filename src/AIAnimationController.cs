/*
 * Wraps one legacy Animation: five clip-name fields map enemy actions to clips, and the Play and
 * Is methods start or query those clips on the component Awake settles.
 */
using UnityEngine;

/// <summary>
/// Plays an enemy's legacy animation clips by name; each IsX() is true while that clip plays.
/// </summary>
public class AIAnimationController : MonoBehaviour
{
	[SerializeField] private Animation m_animation;
	/// <summary>
	/// Each name is looked up in the Animation on every call, so it must match a clip there by
	/// exact name.
	/// </summary>
	[SerializeField] private string m_idleClip = "idle";
	[SerializeField] private string m_moveClip = "move";
	[SerializeField] private string m_attackInClip = "attack_in";
	[SerializeField] private string m_attackOutClip = "attack_out";
	[SerializeField] private string m_dieClip = "die";

	/// <summary>
	/// Runs before any Play or Is call; it searches this object and its children first and adds an
	/// empty Animation only when none is found.
	/// </summary>
	private void Awake()
	{
		if (m_animation == null)
		{
			m_animation = GetComponentInChildren<Animation>();
		}
		if (m_animation == null)
		{
			m_animation = gameObject.AddComponent<Animation>();
		}
	}

	public Animation GetAnimation()
	{
		return m_animation;
	}

	public void PlayIdle() { m_animation.Play(m_idleClip); }
	public void PlayMove() { m_animation.Play(m_moveClip); }
	public void PlayAttackIn() { m_animation.Play(m_attackInClip); }
	public void PlayAttackOut() { m_animation.Play(m_attackOutClip); }
	public void PlayDie() { m_animation.Play(m_dieClip); }

	public bool IsIdle() { return m_animation.IsPlaying(m_idleClip); }
	public bool IsMoving() { return m_animation.IsPlaying(m_moveClip); }
	public bool IsAttackingIn() { return m_animation.IsPlaying(m_attackInClip); }
	public bool IsAttackingOut() { return m_animation.IsPlaying(m_attackOutClip); }
	public bool IsDying() { return m_animation.IsPlaying(m_dieClip); }

	public void StopAnimation()
	{
		m_animation.Stop();
	}
}
