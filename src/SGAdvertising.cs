using UnityEngine;

/// <summary>
/// The game's wrapper over its ad service. The ad service is not here: this is a plain stand-in in
/// which an ad is always available, a rewarded video reports finished as soon as it is shown, and
/// an interstitial shows nothing.
/// </summary>
public static class SGAdvertising
{
	public static class RewardedVideo
	{
		public static void Initialise()
		{
		}

		public static bool IsAvailable()
		{
			return true;
		}

		public static void Show(EventDelegate onFinished)
		{
			Debug.Log("SGAdvertising: rewarded video shown");
			if (onFinished != null)
			{
				onFinished.Execute();
			}
		}
	}

	public static class Interstitials
	{
		public static void Initialise()
		{
		}

		public static bool IsAvailable()
		{
			return true;
		}

		public static void Show()
		{
			Debug.Log("SGAdvertising: interstitial shown");
		}
	}
}
