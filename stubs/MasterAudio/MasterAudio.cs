// Stand-in for DarkTonic's MasterAudio: keeps the volumes and the mute flag; plays nothing. The single playlist controller is made on first use.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		private static MasterAudio s_instance;
		private static PlaylistController s_playlistController;

		public static MasterAudio Instance
		{
			get { return s_instance; }
		}

		public static float MasterVolumeLevel { get; set; } = 1f;

		public static float PlaylistMasterVolume { get; set; } = 1f;

		public static bool PlaylistsMuted { get; private set; }

		public static PlaylistController OnlyPlaylistController
		{
			get
			{
				if (s_playlistController == null)
				{
					GameObject go = new GameObject("PlaylistController");
					DontDestroyOnLoad(go);
					s_playlistController = go.AddComponent<PlaylistController>();
				}
				return s_playlistController;
			}
		}

		private void Awake()
		{
			s_instance = this;
		}

		public static void PlaySound(string sType)
		{
		}

		public static void MutePlaylist()
		{
			PlaylistsMuted = true;
		}

		public static void UnmutePlaylist()
		{
			PlaylistsMuted = false;
		}

		public static void StartPlaylist(string playlistName)
		{
		}

		/// <summary>
		/// Stops nothing in this stub, unlike MasterAudio, which stops the playlist that is
		/// playing.
		/// </summary>
		public static void StopPlaylist()
		{
		}
	}

	public class PlaylistController : MonoBehaviour
	{
		public bool ControllerIsReady
		{
			get { return true; }
		}

		public float PlaylistVolume { get; set; } = 1f;
	}
}
