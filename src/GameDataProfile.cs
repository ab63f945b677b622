/*
 * Summarises one save slot: player name, level, a timestamp and the name of the save file that
 * holds the full data. Every key is prefixed with a tag supplied by the caller, so several
 * profiles can share one save file or JSON object. Delete removes the linked save file and then
 * clears the summary.
 */
using System;
using UnityEngine;
using RENNOTIA.Saves;
using Boomlagoon.JSON;

/// <summary>
/// Data structure for profile data on the character select screen.
/// Contains an identifier for loading required data and summarised data for display on the GUI.
/// </summary>
public class GameDataProfile
{
	private string m_playerName = string.Empty;
	private string m_gameSaveFileName = string.Empty;
    private int m_playerLevel = 1;
	private DateTime m_timeStamp = DateTime.MinValue;

	public GameDataProfile()
	{
	}

	/// <summary>
	/// The timestamp is set before GenerateFileName runs because the file name is built from it.
	/// </summary>
	public GameDataProfile(string playerName)
	{
		m_playerName = playerName;
		m_timeStamp = DateTime.Now;
		m_gameSaveFileName = GenerateFileName();
	}

	/// <summary>
	/// With stampTime false the stored timestamp is written unchanged.
	/// </summary>
	public void Save(SGSaveFile saveFile, JSONObject cloudSave, string tag, bool stampTime = true)
	{
		if (stampTime)
		{
			m_timeStamp = DateTime.Now;
		}

		saveFile.Write<string>(tag + ".PlayerName", m_playerName);
        saveFile.Write<int>(tag + ".PlayerLevel", m_playerLevel);
		saveFile.WriteDateTime(tag + ".TimeStamp", m_timeStamp);
		saveFile.Write<string>(tag + ".SaveFileName", m_gameSaveFileName);	

		if (cloudSave != null)
		{
			SaveCloud(cloudSave, tag);
		}
	}

	public void SaveCloud(JSONObject cloudSave, string tag)
	{
		if (cloudSave != null)
		{
			cloudSave.AddToJson<string>(tag + ".PlayerName", m_playerName);
			cloudSave.AddToJson<int>(tag + ".PlayerLevel", m_playerLevel);
			cloudSave.AddDateTimeToJson(tag + ".TimeStamp", m_timeStamp);
			cloudSave.AddToJson<string>(tag + ".SaveFileName", m_gameSaveFileName);	
		}
	}

	public void Load(SGSaveFile saveFile, string tag)
	{
		m_playerName = saveFile.Read<string>(tag + ".PlayerName", m_playerName);
		m_playerLevel = saveFile.Read<int>(tag + ".PlayerLevel", m_playerLevel);
		m_timeStamp = saveFile.ReadDateTime(tag + ".TimeStamp", m_timeStamp);
		m_gameSaveFileName = saveFile.Read<string>(tag + ".SaveFileName", m_gameSaveFileName);			
	}

	public void LoadFromCloud(JSONObject cloudSave, string tag)
	{
		m_playerName = cloudSave.GetStringFromJson(tag + ".PlayerName", m_playerName);
		m_playerLevel = cloudSave.GetIntFromJson(tag + ".PlayerLevel", m_playerLevel);
		m_timeStamp = cloudSave.GetDateTimeFromJson(tag + ".TimeStamp", m_timeStamp);
		m_gameSaveFileName = cloudSave.GetStringFromJson(tag + ".SaveFileName", m_gameSaveFileName);			
	}

	public void Delete()
	{
		SGSaveFile.Delete(m_gameSaveFileName);

		// The fields are set to null and the level to 0, so the profile no longer refers to any
		// file.
		m_gameSaveFileName = null;
		m_playerName = null;
        m_playerLevel = 0;
		m_timeStamp = DateTime.MinValue;
	}

	public void ChangeFileName(string newFileName)
	{
		// Keeps only the text before the first dot: "Hero_01.sav" becomes "Hero_01", and "a.b.c"
		// becomes "a".
		string[] split = newFileName.Split('.');
		m_gameSaveFileName = split[0];
	}

	private string GenerateFileName()
	{
		// Joins the name and the time, written as day-month-year then hour-minute-second, with an
		// underscore; only spaces are replaced afterwards, so other characters in the name pass
		// through.
		string fileName = m_playerName + "_" + m_timeStamp.ToString("dd-MM-yy_HH-mm-ss");

		// Sanitise file name.
		fileName = fileName.Replace(" ", "_");

		return fileName;
	}

    public int PlayerLevel
    {
        get
        {
            return m_playerLevel;
        }

        set
        {
            m_playerLevel = value;
        }
    }

    public string PlayerName
	{
		get
		{
			return m_playerName;
		}
	}

	public string SaveFileName
	{
		get
		{
			return m_gameSaveFileName;
		}

		set
		{
			m_gameSaveFileName = value;
		}
	}

	public DateTime TimeStamp
	{
		get
		{
			return m_timeStamp;
		}

		set
		{
			m_timeStamp = value;
		}
	}
}
