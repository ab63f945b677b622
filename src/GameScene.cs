/*
 * Turns the camera's AudioListener on when the scene is shown and off when it is hidden, after the
 * base handling, and does nothing if the camera has no listener.
 */
using UnityEngine;

public class GameScene : SGScene
{
	[SerializeField]
	protected Camera m_camera;

	public override void OnShow()
	{
		base.OnShow();

		AudioListener listener = m_camera.GetComponent<AudioListener>();
		if (listener != null)
		{
			listener.enabled = true;
		}
	}

	public override void OnHide()
	{
		base.OnHide();

		AudioListener listener = m_camera.GetComponent<AudioListener>();
		if (listener != null)
		{
			listener.enabled = false;
		}
	}
}
