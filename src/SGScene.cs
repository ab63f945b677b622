using UnityEngine;

/// <summary>
/// Base of the game's scenes. A scene started before the global scene (the managers and game data) loads it first.
/// </summary>
public class SGScene : SSController
{
	public static bool s_globalLoaded = false;

	public override void Awake()
	{
		if (!s_globalLoaded)
		{
			s_globalLoaded = true;
			Engine.LoadScene("GlobalScene");
		}
		base.Awake();
	}

	/// <summary>
	/// Closes this scene. Screens are left by going to another screen, so only popups override it.
	/// </summary>
	public virtual void Close()
	{
	}
}
