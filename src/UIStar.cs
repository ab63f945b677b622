/*
 * Shows a star object and replays its TweenScale from the beginning, optionally attaching a
 * callback for when the tween finishes.
 */
using UnityEngine;
using System.Collections;

public class UIStar : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField]
	private GameObject m_star = null;

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void SetStarActive( bool isActive )
	{
		m_star.SetActive(isActive);
	}

	public void StartAnimation( float delay = 0.0f, EventDelegate onFinished = null )
	{
		// The coroutine runs on this MonoBehaviour, so it stops if this component's game object is
		// deactivated.
		StartCoroutine(AnimateStar(delay, onFinished));
	}

	private IEnumerator AnimateStar( float delay, EventDelegate onFinished )
	{
		m_star.SetActive(true);
		// The star object must carry its own TweenScale component.
		TweenScale tweenScale = m_star.GetComponent<TweenScale>();

		// The tween is enabled before it is reset so it plays from its starting value.
		tweenScale.enabled = true;

		if(onFinished != null)
		{
			// A null onFinished leaves the tween's existing finished callbacks as they were.
			tweenScale.SetOnFinished(onFinished);
		}

		tweenScale.ResetToBeginning();
		// The coroutine ends after this single yield; the tween keeps running by itself.
		yield return true;
	}
}
