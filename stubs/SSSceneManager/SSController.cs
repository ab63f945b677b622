// Stand-in for SS Scene Manager's SSController: the root component of a scene; the manager calls its hooks
// (OnSet/OnShow/OnHide/OnKeyBack) and its activation/deactivation callbacks. No transitions or animations.
using UnityEngine;

public delegate void SSCallBackDelegate(SSController ctrl);

public class SSController : MonoBehaviour
{
	/// <summary>Called by the manager once the scene is shown (after OnShow).</summary>
	public SSCallBackDelegate OnActive;

	/// <summary>Called by the manager once the scene is hidden; cleared after it runs.</summary>
	public SSCallBackDelegate OnDeactive;

	public virtual void Awake()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	/// <summary>Receives the data given to the show call, after activation and before OnShow.</summary>
	public virtual void OnSet(object data)
	{
	}

	public virtual void OnShow()
	{
	}

	/// <summary>Called before the scene is deactivated.</summary>
	public virtual void OnHide()
	{
	}

	/// <summary>The back key went to this scene (the topmost shown one).</summary>
	public virtual void OnKeyBack()
	{
	}
}
