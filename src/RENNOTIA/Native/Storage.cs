using UnityEngine;

namespace RENNOTIA.Native
{
	/// <summary>
	/// Where the save files live. Internal storage is the app's data folder; there is no external
	/// (SD card) storage here, so its path is null and GameData skips it.
	/// </summary>
	public static class Storage
	{
		public static string GetInternalStoragePath()
		{
			return Application.persistentDataPath;
		}

		public static string GetExternalStoragePath()
		{
			return null;
		}
	}
}
