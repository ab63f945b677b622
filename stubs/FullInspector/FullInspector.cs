// Stand-in for FullInspector: the [ShowInInspector] marker and the BaseScriptableObject base class; no inspector, no own serializer.
using System;
using UnityEngine;

namespace FullInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class ShowInInspectorAttribute : Attribute
	{
	}

	public abstract class BaseScriptableObject : ScriptableObject
	{
	}
}
