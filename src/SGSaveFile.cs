using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A keyed save file over Easy Save 2: "<name>.dat" in internal storage, one tag per key.
/// Reads go between StartRead and EndRead, writes between StartWrite and EndWrite (written on
/// EndWrite; keys not written keep their stored values). A missing key returns the default.
/// </summary>
public class SGSaveFile
{
	private const string EXTENSION = ".dat";

	private string m_fileName;
	private ES2Reader m_reader;
	private ES2Writer m_writer;

	public SGSaveFile(string fileName)
	{
		ChangeFileName(fileName);
	}

	/// <summary>
	/// The file's name with its ".dat" extension; it also names the cloud save.
	/// </summary>
	public string FileName
	{
		get { return m_fileName; }
	}

	public void ChangeFileName(string fileName)
	{
		m_fileName = ToFileName(fileName);
	}

	public static void Delete(string fileName)
	{
		if (!string.IsNullOrEmpty(fileName))
		{
			ES2.Delete(GetPath(ToFileName(fileName)));
		}
	}

	public void StartRead()
	{
		string path = GetPath(m_fileName);
		m_reader = ES2.Exists(path) ? ES2Reader.Create(path) : null;
	}

	public void EndRead()
	{
		if (m_reader != null)
		{
			m_reader.Dispose();
			m_reader = null;
		}
	}

	public void StartWrite()
	{
		m_writer = ES2Writer.Create(GetPath(m_fileName));
	}

	public void EndWrite()
	{
		if (m_writer != null)
		{
			m_writer.Save();
			m_writer.Dispose();
			m_writer = null;
		}
	}

	public T Read<T>(string key, T def = default(T))
	{
		return Has(key) ? m_reader.Read<T>(key) : def;
	}

	public T[] ReadArray<T>(string key, T[] def)
	{
		return Has(key) ? m_reader.ReadArray<T>(key) : def;
	}

	public Dictionary<K, V> ReadDictionary<K, V>(string key, Dictionary<K, V> def)
	{
		return Has(key) ? m_reader.ReadDictionary<K, V>(key) : def;
	}

	public DateTime ReadDateTime(string key, DateTime def)
	{
		return Has(key) ? DateTime.FromBinary(m_reader.Read<long>(key)) : def;
	}

	public void Write<T>(string key, T value)
	{
		m_writer.Write<T>(value, key);
	}

	public void Write<T>(string key, T[] value)
	{
		m_writer.Write<T[]>(value, key);
	}

	public void Write<K, V>(string key, Dictionary<K, V> value)
	{
		m_writer.Write<Dictionary<K, V>>(value, key);
	}

	/// <summary>
	/// Stored as DateTime.ToBinary, the long that GameData reads back with DateTime.FromBinary.
	/// </summary>
	public void WriteDateTime(string key, DateTime value)
	{
		m_writer.Write<long>(value.ToBinary(), key);
	}

	private bool Has(string key)
	{
		return m_reader != null && m_reader.TagExists(key);
	}

	private static string ToFileName(string fileName)
	{
		return fileName.EndsWith(EXTENSION) ? fileName : fileName + EXTENSION;
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(RENNOTIA.Native.Storage.GetInternalStoragePath(), fileName);
	}
}
