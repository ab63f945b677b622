using UnityEngine;
using RENNOTIA.Saves;
using Boomlagoon.JSON;

/// <summary>
/// Data structure for the game settings.
/// Provides functionality for saving and loading game settings
/// </summary>
public class GameDataSettings
{
	private bool m_isMusicMuted = false;
	private bool m_isSfxMuted = false;

	/// <summary>
	/// Volumes default to full; the mute flags are stored apart so unmuting restores the previous
	/// volume.
	/// </summary>
	private float m_musicVolume = 1.0f;
	private float m_sfxVolume = 1.0f;

	public GameDataSettings()
	{
	}

	/// <summary>
	/// Saves only the data in this class to the save file.
	/// </summary>
	/// <param name="saveFile"></param>
	public void Save(SGSaveFile saveFile)
	{
		saveFile.Write<float>("GameDataSettings.MusicVolume", m_musicVolume);
		saveFile.Write<float>("GameDataSettings.SfxVolume", m_sfxVolume);
		saveFile.Write<bool>("GameDataSettings.IsMusicMuted", m_isMusicMuted);
		saveFile.Write<bool>("GameDataSettings.IsSfxMuted", m_isSfxMuted);
	}

	/// <summary>
	/// Load game settings from the save file.
	/// </summary>
	/// <param name="saveFile"></param>
	public void Load(SGSaveFile saveFile)
	{
		m_musicVolume = saveFile.Read<float>("GameDataSettings.MusicVolume", m_musicVolume);
		m_sfxVolume = saveFile.Read<float>("GameDataSettings.SfxVolume", m_sfxVolume);
		m_isMusicMuted = saveFile.Read<bool>("GameDataSettings.IsMusicMuted", m_isMusicMuted);
		m_isSfxMuted = saveFile.Read<bool>("GameDataSettings.IsSfxMuted", m_isSfxMuted);
	}

	public float MusicVolume
	{
		get
		{
			return m_musicVolume;
		}

		set
		{
			m_musicVolume = value;
		}
	}

	public float SFXVolume
	{
		get
		{
			return m_sfxVolume;
		}

		set
		{
			m_sfxVolume = value;
		}
	}

	public bool IsMusicMuted
	{
		get
		{
			return m_isMusicMuted;
		}

		set
		{
			m_isMusicMuted = value;
		}
	}

	public bool IsSfxMuted
	{
		get
		{
			return m_isSfxMuted;
		}

		set
		{
			m_isSfxMuted = value;
		}
	}
}
