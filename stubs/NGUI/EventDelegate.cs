// Stand-in for NGUI's EventDelegate: a callback (or a target + method name), Execute, and the list helpers the
// tweens use (Execute, Set). A list runs over a snapshot, so callbacks may change the list while it runs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private Callback m_callback;
	private MonoBehaviour m_target;
	private string m_methodName;

	public EventDelegate(Callback call) { m_callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { m_target = target; m_methodName = methodName; }

	/// <summary>Runs the callback, else the target's parameterless method of that name if it has one.</summary>
	public void Execute()
	{
		if (m_callback != null)
		{
			m_callback();
		}
		else if (m_target != null && !string.IsNullOrEmpty(m_methodName))
		{
			MethodInfo method = m_target.GetType().GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method != null)
				method.Invoke(m_target, null);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; i++)
		{
			if (snapshot[i] != null)
				snapshot[i].Execute();
		}
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;
		list.Clear();
		list.Add(del);
	}
}
