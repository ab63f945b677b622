using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Game settings definitions
/// </summary>
public class GameSettings
{
	#region Music Settings
	/// <summary>
	/// Sets the music volume.
	/// </summary>
	/// <param name="volume">Volume.</param>
	public static void SetMusicVolume(float volume)
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return;
		
		GameDataSettings settings = gameData.GetSettings();
		
		settings.MusicVolume = volume;

		// Music volume drives only the MasterAudio playlist volume. Sound effects use
		// MasterVolumeLevel instead.
		MasterAudio.PlaylistMasterVolume = volume;

		gameData.SaveSettings();
	}

	/// <summary>
	/// Gets the music volume.
	/// </summary>
	/// <returns>The music volume.</returns>
	public static float GetMusicVolume()
	{
		// Returns 0 when there is no GameData or no settings.
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return 0.0f;
		
		GameDataSettings settings = gameData.GetSettings();
		
		if (settings != null)
			return GameData.GetInstance().GetSettings().MusicVolume;
		
		return 0.0f;
	}
	/// <summary>
	/// Sets the music muted or unmuted.
	/// </summary>
	/// <param name="isMuted">If set to <c>true</c> is muted.</param>
	public static void SetMusicMuted(bool isMuted)
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return;
		
		GameDataSettings settings = gameData.GetSettings();
		
		if (settings != null)
		{
			settings.IsMusicMuted = isMuted;

			// Muting the playlist leaves the stored music volume unchanged.
			if (isMuted)
				MasterAudio.MutePlaylist();
			else
				MasterAudio.UnmutePlaylist();

			gameData.SaveSettings();
		}
	}
	/// <summary>
	/// Determines whether is music muted.
	/// </summary>
	/// <returns><c>true</c> if is music muted; otherwise, <c>false</c>.</returns>
	public static bool IsMusicMuted()
	{
		// Reports false when GameData or its settings are missing.
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return false;
		
		GameDataSettings settings = gameData.GetSettings();
		
		return (settings != null) ? settings.IsMusicMuted : false;
	}
	#endregion

	#region Sound Effects
	/// <summary>
	/// Sets the sfx volume.
	/// </summary>
	/// <param name="volume">Volume.</param>
	public static void SetSfxVolume(float volume)
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return;

        GameDataSettings settings = gameData.GetSettings();

		settings.SFXVolume = volume;
		// The same value sets the MasterAudio master volume and the NGUI UI sound volume, unless
		// muted; unmuting then restores it.
		if (!settings.IsSfxMuted)
		{
			MasterAudio.MasterVolumeLevel = volume;
			NGUITools.soundVolume = volume;
		}

		gameData.SaveSettings();
	}
	
	/// <summary>
	/// Gets the sfx volume.
	/// </summary>
	/// <returns>The sfx volume.</returns>
	public static float GetSfxVolume()
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return 0.0f;
		
		GameDataSettings settings = gameData.GetSettings();
		
		if (settings != null)
			return settings.SFXVolume;
		
		return 0.0f;
	}
	
	/// <summary>
	/// Sets the sfx muted or unmuted.
	/// </summary>
	/// <param name="isMuted">If set to <c>true</c> is muted.</param>
	public static void SetSfxMuted(bool isMuted)
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return;
		
		GameDataSettings settings = gameData.GetSettings();
		
		if (settings == null)
			return;
		
		settings.IsSfxMuted = isMuted;
		
		gameData.SaveSettings();
		
		// Muting zeroes both outputs but keeps SFXVolume stored, so unmuting restores the previous
		// level.
		if (isMuted)
		{
			NGUITools.soundVolume = 0.0f;
			MasterAudio.MasterVolumeLevel = 0.0f;
		}
		else
		{
			NGUITools.soundVolume = settings.SFXVolume;
			MasterAudio.MasterVolumeLevel = settings.SFXVolume;
		}
	}
	
	/// <summary>
	/// Determines whether is sfx muted.
	/// </summary>
	/// <returns><c>true</c> if is sfx muted; otherwise, <c>false</c>.</returns>
	public static bool IsSfxMuted()
	{
		GameData gameData = GameData.GetInstance();
		
		if (gameData == null)
			return false;
		
		GameDataSettings settings = gameData.GetSettings();
		
		return (settings != null) ? GameData.GetInstance().GetSettings().IsSfxMuted : false;
	}
	#endregion
}
