// Stand-in for NGUI's EventDelegate: a callback (or a target + method name) and the list helpers NGUI uses
// (Execute, Set, Add, Remove). Lists run over a snapshot, so callbacks may change the list while it runs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	private Callback m_callback;
	private MonoBehaviour m_target;
	private string m_methodName;

	public EventDelegate() { }
	public EventDelegate(Callback call) { m_callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { m_target = target; m_methodName = methodName; }

	public MonoBehaviour target { get { return m_target; } }
	public string methodName { get { return m_methodName; } }

	public bool isValid
	{
		get { return m_callback != null || (m_target != null && !string.IsNullOrEmpty(m_methodName)); }
	}

	/// <summary>Runs the callback; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (m_callback != null)
		{
			m_callback();
			return true;
		}
		if (m_target != null && !string.IsNullOrEmpty(m_methodName))
		{
			MethodInfo method = m_target.GetType().GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method == null)
				return false;
			method.Invoke(m_target, null);
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; i++)
		{
			EventDelegate del = snapshot[i];
			if (del == null)
				continue;
			del.Execute();
			if (del.oneShot)
				list.Remove(del);
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].isValid)
				return true;
		}
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		if (list != null)
			list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del, bool oneShot = false)
	{
		if (list == null || del == null || list.Contains(del))
			return;
		del.oneShot = del.oneShot || oneShot;
		list.Add(del);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].m_callback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate del)
	{
		return list != null && list.Remove(del);
	}
}
