// Stand-in for Fabric's Crashlytics and Answers: nothing is reported anywhere; each call prints one line with what it was given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Crashlytics
{
	public class Crashlytics
	{
		public static void SetDebugMode(bool debugMode) { Debug.Log("Crashlytics: SetDebugMode " + debugMode); }
		public static void Log(string message) { Debug.Log("Crashlytics: " + message); }
		public static void SetKeyValue(string key, string value) { Debug.Log("Crashlytics: " + key + " = " + value); }
	}
}

namespace Fabric.Answers
{
	public class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			string attributes = customAttributes == null ? string.Empty : " " + string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value));
			Debug.Log("Answers: " + eventName + attributes);
		}
	}
}
