using System;

namespace RENNOTIA.Social
{
	/// <summary>
	/// The game's wrapper over Google Play Games (sign-in, saved games, achievements UI). Google Play
	/// Games is not here: the player is never signed in, SignIn answers false at once, cloud loads
	/// answer at once with no data (null), and saves and the achievements UI do nothing; sign-ins
	/// and deletes are printed.
	/// </summary>
	public class GooglePlayManager
	{
		public enum ECloudSaveConflictResolution
		{
			UseOriginalData,
			UseUnmergedData
		}

		/// <summary>
		/// Picks which of two conflicting cloud saves (JSON texts) to keep.
		/// </summary>
		public delegate ECloudSaveConflictResolution ResolveCloudSaveConflict(string originalData, string unmergedData);

		private static GooglePlayManager s_instance;

		public static GooglePlayManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GooglePlayManager();
				}
				return s_instance;
			}
		}

		public bool IsAuthenticated
		{
			get { return false; }
		}

		public void SignIn(bool interactive, Action<bool> onResult)
		{
			UnityEngine.Debug.Log("GooglePlayManager: sign in (interactive " + interactive + "): not signed in");
			if (onResult != null)
			{
				onResult(false);
			}
		}

		public void ShowAchievements()
		{
		}

		public void LoadCloudSave(string fileName, Action<string> onLoaded, ResolveCloudSaveConflict onConflict = null)
		{
			if (onLoaded != null)
			{
				onLoaded(null);
			}
		}

		public void SaveCloudSave(string fileName, string json, ResolveCloudSaveConflict onConflict = null)
		{
		}

		public void DeleteCloudSave(string fileName)
		{
			UnityEngine.Debug.Log("GooglePlayManager: delete cloud save " + fileName);
		}
	}
}
