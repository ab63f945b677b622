// Stand-in for Input.Touches' IT_Gesture and DragInfo: the static gesture events the scripts listen to, plus raise
// methods (Dragging, DraggingEnd, TouchUp) that the host calls for its `drag` command. No gesture detection of its own.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;

	public DragInfo(Vector2 pos, Vector2 delta)
	{
		this.pos = pos;
		this.delta = delta;
	}
}

public class IT_Gesture : MonoBehaviour
{
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void DraggingEndHandler(DragInfo dragInfo);
	public delegate void TouchUpHandler(Touch touch);

	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;
	public static event TouchUpHandler onTouchUpE;

	/// <summary>A finger moved while dragging (pos: where it is now, delta: the move since the last call).</summary>
	public static void Dragging(DragInfo dragInfo)
	{
		Raise(onDraggingE, delegate (DraggingHandler h) { h(dragInfo); });
	}

	/// <summary>The drag ended (pos: where the finger left off).</summary>
	public static void DraggingEnd(DragInfo dragInfo)
	{
		Raise(onDraggingEndE, delegate (DraggingEndHandler h) { h(dragInfo); });
	}

	/// <summary>A finger was lifted.</summary>
	public static void TouchUp(Touch touch)
	{
		Raise(onTouchUpE, delegate (TouchUpHandler h) { h(touch); });
	}

	/// <summary>Calls each listener in order, skipping those whose object has been destroyed.</summary>
	private static void Raise<T>(T handlers, Action<T> call) where T : Delegate
	{
		if (handlers == null)
			return;
		Delegate[] list = handlers.GetInvocationList();
		for (int i = 0; i < list.Length; i++)
		{
			Object target = list[i].Target as Object;
			if ((object)target != null && target == null)
				continue;
			call((T)list[i]);
		}
	}
}
