using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as host/ does, in a fresh temporary data folder. The game's statics are put back
/// to their first values before each start, as a new process would have them.
/// </summary>
public sealed class TestGame : IDisposable
{
	private static List<KeyValuePair<FieldInfo, object>> s_statics;

	public string DataDir { get; }

	public TestGame(string dataDir = null, bool boot = true)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
		ResetStatics();
		if (boot)
		{
			GameHost.Start(DataDir);
			Wait(15);
		}
	}

	/// <summary>
	/// Starts the game again on the same data folder, as a second launch would.
	/// </summary>
	public TestGame Restart()
	{
		return new TestGame(DataDir);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	public string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string command in commands)
			Assert.True(GameHost.Execute(command, output), command);
		return output.ToString();
	}

	public string Screen()
	{
		return GameHost.Screen();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	private static void ResetStatics()
	{
		Assembly[] assemblies = { typeof(GameData).Assembly, typeof(Engine).Assembly };
		if (s_statics == null)
		{
			s_statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in assemblies)
				foreach (Type type in assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
						continue;
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!field.IsLiteral)
							s_statics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
				}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> pair in s_statics)
		{
			object value = pair.Value;
			// An empty collection is emptied again, so what a previous game put in it is gone.
			bool empty = value is ICollection collection && collection.Count == 0 && !(value is Array);
			if (!pair.Key.IsInitOnly)
				pair.Key.SetValue(null, empty ? Activator.CreateInstance(value.GetType()) : value);
			else if (empty && value is IList list)
				list.Clear();
			else if (empty && value is IDictionary dictionary)
				dictionary.Clear();
		}
	}
}
