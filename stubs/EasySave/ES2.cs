// Stand-in for Easy Save 2 (ES2, ES2Reader, ES2Writer): real files, each a JSON object of tag -> value (Newtonsoft.Json);
// a path is absolute or relative to Application.persistentDataPath. No encryption, no type headers, no "?tag=" paths.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES2
{
	public static bool initialised { get; private set; }

	public static void Init() { initialised = true; }

	public static bool Exists(string path) { return File.Exists(FullPath(path)); }

	public static void Delete(string path)
	{
		string full = FullPath(path);
		if (File.Exists(full))
			File.Delete(full);
	}

	internal static string FullPath(string path)
	{
		return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath ?? string.Empty, path);
	}

	/// <summary>Vector3 is written as {"x","y","z"} only (its computed properties would recurse).</summary>
	internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new Vector3Converter() } });

	internal static JObject ReadFile(string path)
	{
		string full = FullPath(path);
		if (!File.Exists(full))
			return new JObject();
		string text = File.ReadAllText(full);
		return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
	}

	private class Vector3Converter : JsonConverter<Vector3>
	{
		public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
		{
			new JObject { { "x", value.x }, { "y", value.y }, { "z", value.z } }.WriteTo(writer);
		}

		public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject obj = JObject.Load(reader);
			return new Vector3(obj.Value<float>("x"), obj.Value<float>("y"), obj.Value<float>("z"));
		}
	}
}

/// <summary>Reads the tags of one file, loaded whole at Create.</summary>
public class ES2Reader : IDisposable
{
	private readonly JObject m_data;

	private ES2Reader(JObject data) { m_data = data; }

	public static ES2Reader Create(string path) { return new ES2Reader(ES2.ReadFile(path)); }

	public bool TagExists(string tag) { return m_data[tag] != null; }

	/// <summary>default(T) when the tag is absent.</summary>
	public T Read<T>(string tag)
	{
		JToken token = m_data[tag];
		return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>(ES2.Serializer);
	}

	public T[] ReadArray<T>(string tag) { return Read<T[]>(tag); }

	public Dictionary<K, V> ReadDictionary<K, V>(string tag) { return Read<Dictionary<K, V>>(tag); }

	public void Dispose() { }
}

/// <summary>Sets tags over the file's current content; Save writes the file (tags not written keep their values).</summary>
public class ES2Writer : IDisposable
{
	private readonly string m_path;
	private readonly JObject m_data;

	private ES2Writer(string path) { m_path = ES2.FullPath(path); m_data = ES2.ReadFile(m_path); }

	public static ES2Writer Create(string path) { return new ES2Writer(path); }

	public void Write<T>(T value, string tag) { m_data[tag] = value == null ? JValue.CreateNull() : JToken.FromObject(value, ES2.Serializer); }

	public void Save()
	{
		string dir = Path.GetDirectoryName(m_path);
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllText(m_path, m_data.ToString(Formatting.Indented));
	}

	public void Dispose() { }
}
