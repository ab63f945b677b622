/*
 * Writes game values into a Boomlagoon JSON object and reads them back, as extension methods. Each
 * adder turns its values through ToValue into a JSON string, boolean, number or null. Each getter
 * goes through Get, which checks the stored kind before any conversion. Numbers are stored as
 * doubles and cast back to int or float on read, so the writer and reader of a key must agree on
 * its kind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;
using UnityEngine;

namespace RENNOTIA.Saves
{
	/// <summary>
	/// Cloud-save helpers: values kept under flat dotted keys ("GameDataPlayer.PlayerLevel") in one
	/// JSON object. Adding to a null object does nothing; a getter returns its default when the
	/// object is null or the key is absent or of another kind.
	/// </summary>
	public static class Utilities
	{
		public static void AddToJson<T>(this JSONObject json, string key, T value)
		{
			if (json != null)
			{
				json.Add(key, ToValue(value));
			}
		}

		public static void AddDictionaryToJson<K, V>(this JSONObject json, string key, Dictionary<K, V> dictionary)
		{
			if (json == null)
			{
				return;
			}

			JSONObject obj = null;
			if (dictionary != null)
			{
				obj = new JSONObject();
				foreach (KeyValuePair<K, V> pair in dictionary)
				{
					// Keys are written as their ToString text, so reading back gives string keys
					// only.
					obj.Add(pair.Key.ToString(), ToValue(pair.Value));
				}
			}
			json.Add(key, obj);
		}

		public static void AddCollectionToJson<T>(this JSONObject json, string key, IEnumerable<T> collection)
		{
			if (json == null)
			{
				return;
			}

			JSONArray array = null;
			if (collection != null)
			{
				array = new JSONArray();
				foreach (T item in collection)
				{
					array.Add(ToValue(item));
				}
			}
			json.Add(key, array);
		}

		/// <summary>
		/// Kept as the text of DateTime.ToBinary, since a JSON number cannot hold every long.
		/// </summary>
		public static void AddDateTimeToJson(this JSONObject json, string key, DateTime value)
		{
			// It checks for a null object through AddToJson, which an extension method can be
			// called with.
			json.AddToJson(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
		}

		public static void AddVector3ToJson(this JSONObject json, string key, Vector3 value)
		{
			if (json != null)
			{
				JSONObject obj = new JSONObject();
				obj.Add("x", value.x);
				obj.Add("y", value.y);
				obj.Add("z", value.z);
				json.Add(key, obj);
			}
		}

		public static string GetStringFromJson(this JSONObject json, string key, string def)
		{
			JSONValue value = Get(json, key, JSONValueType.String);
			return value != null ? value.Str : def;
		}

		public static int GetIntFromJson(this JSONObject json, string key, int def)
		{
			JSONValue value = Get(json, key, JSONValueType.Number);
			// The cast truncates toward zero, so a stored 2.9 reads back as 2.
			return value != null ? (int)value.Number : def;
		}

		public static bool GetBoolFromJson(this JSONObject json, string key, bool def)
		{
			JSONValue value = Get(json, key, JSONValueType.Boolean);
			return value != null ? value.Boolean : def;
		}

		public static DateTime GetDateTimeFromJson(this JSONObject json, string key, DateTime def)
		{
			long binary;
			// A missing key, a value that is not a string, or text that does not parse as a long
			// each yield def.
			string text = json.GetStringFromJson(key, null);
			return text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out binary) ? DateTime.FromBinary(binary) : def;
		}

		public static Vector3 GetVector3FromJson(this JSONObject json, string key, Vector3 def)
		{
			JSONValue value = Get(json, key, JSONValueType.Object);
			if (value == null)
			{
				return def;
			}
			// Only the outer value's kind is checked; x, y and z are read by GetNumber without a
			// kind check.
			return new Vector3((float)value.Obj.GetNumber("x"), (float)value.Obj.GetNumber("y"), (float)value.Obj.GetNumber("z"));
		}

		/// <summary>
		/// Null when the key is absent.
		/// </summary>
		public static int[] GetCollectionIntFromJson(this JSONObject json, string key)
		{
			JSONValue value = Get(json, key, JSONValueType.Array);
			if (value == null)
			{
				return null;
			}

			// Each element is truncated to int the same way GetIntFromJson does it.
			int[] result = new int[value.Array.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (int)value.Array[i].Number;
			}
			return result;
		}

		public static Dictionary<string, int> GetDictionaryIntFromJson(this JSONObject json, string key, Dictionary<string, int> def)
		{
			JSONValue value = Get(json, key, JSONValueType.Object);
			if (value == null)
			{
				return def;
			}

			// Once the key holds an object, a new dictionary is returned and def is not used.
			Dictionary<string, int> result = new Dictionary<string, int>();
			foreach (KeyValuePair<string, JSONValue> pair in value.Obj)
			{
				result[pair.Key] = (int)pair.Value.Number;
			}
			return result;
		}

		/// <summary>
		/// Null when the key is absent.
		/// </summary>
		public static Dictionary<string, bool> GetDictionaryBoolFromJson(this JSONObject json, string key)
		{
			JSONValue value = Get(json, key, JSONValueType.Object);
			if (value == null)
			{
				return null;
			}

			Dictionary<string, bool> result = new Dictionary<string, bool>();
			foreach (KeyValuePair<string, JSONValue> pair in value.Obj)
			{
				result[pair.Key] = pair.Value.Boolean;
			}
			return result;
		}

		private static JSONValue Get(JSONObject json, string key, JSONValueType type)
		{
			JSONValue value = json != null ? json.GetValue(key) : null;
			// A value of another kind counts as absent, so a number stored where a string is read
			// gives the default, not a conversion.
			return value != null && value.Type == type ? value : null;
		}

		private static JSONValue ToValue(object value)
		{
			if (value == null)
			{
				return new JSONValue(JSONValueType.Null);
			}
			if (value is string)
			{
				return new JSONValue((string)value);
			}
			if (value is bool)
			{
				return new JSONValue((bool)value);
			}
			// The string and bool checks must come first, because both types are IConvertible too;
			// any other IConvertible, such as int or float, is stored as a double using the
			// invariant culture.
			if (value is IConvertible)
			{
				return new JSONValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			// Anything that is not IConvertible is kept as its ToString text.
			return new JSONValue(value.ToString());
		}
	}
}
