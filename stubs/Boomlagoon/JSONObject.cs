// Stand-in for Boomlagoon's JSON (JSONObject, JSONValue, JSONArray): a plain JSON tree; parsing and writing are handed to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
	public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public bool Boolean { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		public JSONValue(JSONValueType type) { Type = type; }
		public JSONValue(string str) { if (str == null) Type = JSONValueType.Null; else { Type = JSONValueType.String; Str = str; } }
		public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
		public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
		public JSONValue(JSONObject obj) { if (obj == null) Type = JSONValueType.Null; else { Type = JSONValueType.Object; Obj = obj; } }
		public JSONValue(JSONArray array) { if (array == null) Type = JSONValueType.Null; else { Type = JSONValueType.Array; Array = array; } }

		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

		internal JToken ToToken()
		{
			switch (Type)
			{
				case JSONValueType.String: return new JValue(Str);
				case JSONValueType.Number: return Number == Math.Floor(Number) && Math.Abs(Number) < 1e15 ? new JValue((long)Number) : new JValue(Number);
				case JSONValueType.Boolean: return new JValue(Boolean);
				case JSONValueType.Object: return Obj.ToToken();
				case JSONValueType.Array: return Array.ToToken();
				default: return JValue.CreateNull();
			}
		}

		internal static JSONValue FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object: return new JSONValue(JSONObject.FromToken((JObject)token));
				case JTokenType.Array:
					JSONArray array = new JSONArray();
					foreach (JToken item in (JArray)token)
						array.Add(FromToken(item));
					return new JSONValue(array);
				case JTokenType.Integer:
				case JTokenType.Float: return new JSONValue(token.Value<double>());
				case JTokenType.Boolean: return new JSONValue(token.Value<bool>());
				case JTokenType.String: return new JSONValue(token.Value<string>());
				default: return new JSONValue(JSONValueType.Null);
			}
		}

		public override string ToString() { return ToToken().ToString(Formatting.None); }
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> m_values = new List<JSONValue>();

		public void Add(JSONValue value) { m_values.Add(value); }
		public JSONValue this[int index] { get { return m_values[index]; } }
		public int Length { get { return m_values.Count; } }

		internal JToken ToToken()
		{
			JArray array = new JArray();
			foreach (JSONValue value in m_values)
				array.Add(value == null ? JValue.CreateNull() : value.ToToken());
			return array;
		}

		public IEnumerator<JSONValue> GetEnumerator() { return m_values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_values.GetEnumerator(); }
		public override string ToString() { return ToToken().ToString(Formatting.None); }
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> m_values = new Dictionary<string, JSONValue>();

		/// <summary>Sets the key, replacing any value it held.</summary>
		public void Add(string key, JSONValue value) { m_values[key] = value; }

		public JSONValue GetValue(string key)
		{
			JSONValue value;
			return m_values.TryGetValue(key, out value) ? value : null;
		}

		public double GetNumber(string key) { JSONValue v = GetValue(key); return v != null && v.Type == JSONValueType.Number ? v.Number : double.NaN; }

		/// <summary>Null when the text is not a JSON object.</summary>
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				JObject obj = JToken.Parse(text) as JObject;
				return obj == null ? null : FromToken(obj);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject FromToken(JObject token)
		{
			JSONObject obj = new JSONObject();
			foreach (JProperty property in token.Properties())
				obj.m_values[property.Name] = JSONValue.FromToken(property.Value);
			return obj;
		}

		internal JToken ToToken()
		{
			JObject obj = new JObject();
			foreach (KeyValuePair<string, JSONValue> pair in m_values)
				obj[pair.Key] = pair.Value == null ? JValue.CreateNull() : pair.Value.ToToken();
			return obj;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return m_values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_values.GetEnumerator(); }

		public override string ToString() { return ToToken().ToString(Formatting.None); }
	}
}
