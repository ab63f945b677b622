// Stand-in for LeanTween (value, rotate, rotateAroundLocal, cancel, cancelAll) and LTDescr/LeanTweenType: tweens run over stepped
// time in the Update of one hidden runner object (made on first use, DontDestroyOnLoad); a few eases only.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeOutQuad,
	easeShake,
}

public class LTDescr
{
	internal enum Kind
	{
		Value,
		Rotate,
		RotateAroundLocal,
	}

	internal GameObject gameObject;
	internal float time;
	internal float passed;
	internal Vector3 from;
	internal Vector3 to;
	internal bool useUnscaledTime;
	internal Kind kind;
	internal Vector3 axis;
	internal Quaternion startRotation;
	internal bool cancelled;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool loop;
	internal Action<float> onUpdate;
	internal Action onComplete;

	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setIgnoreTimeScale(bool useUnscaledTime) { this.useUnscaledTime = useUnscaledTime; return this; }
	public LTDescr setTo(Vector3 to) { this.to = to; return this; }
	public LTDescr setLoopClamp() { loop = true; return this; }

	/// <summary>Advances by dt; true once the tween has ended (after its last update, before onComplete).</summary>
	internal bool Step(float dt)
	{
		passed += dt;
		bool ended = false;
		float ratio;
		if (time <= 0f || passed >= time)
		{
			if (loop)
			{
				passed = time > 0f ? passed % time : 0f;
				ratio = time > 0f ? passed / time : 1f;
			}
			else
			{
				ratio = 1f;
				ended = true;
			}
		}
		else
		{
			ratio = passed / time;
		}
		Apply(Ease(ratio));
		return ended;
	}

	private float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return -t * (t - 2f);
			case LeanTweenType.easeShake: return Mathf.Sin(t * Mathf.PI * 2f);		// out to +1, back through -1, home
			default: return t;
		}
	}

	private void Apply(float e)
	{
		Vector3 v = from + (to - from) * e;
		switch (kind)
		{
			case Kind.Value:
				if (onUpdate != null)
					onUpdate(v.x);
				return;
			case Kind.Rotate:
				gameObject.transform.rotation = Quaternion.Euler(
					Mathf.LerpAngle(from.x, to.x, e), Mathf.LerpAngle(from.y, to.y, e), Mathf.LerpAngle(from.z, to.z, e));
				break;
			case Kind.RotateAroundLocal:
				gameObject.transform.localRotation = startRotation * Quaternion.AngleAxis(v.x, axis);
				break;
		}
		if (onUpdate != null)
			onUpdate(e);
	}
}

public class LeanTween : MonoBehaviour
{
	private static LeanTween s_runner;
	private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

	private static LTDescr Add(GameObject go, float time, LTDescr.Kind kind)
	{
		if (s_runner == null)
		{
			s_tweens.Clear();
			GameObject runner = new GameObject("~LeanTween");
			DontDestroyOnLoad(runner);
			s_runner = runner.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr();
		d.gameObject = go;
		d.time = time;
		d.kind = kind;
		s_tweens.Add(d);
		return d;
	}

	/// <summary>Runs every live tween one frame, in the order they were made; new ones start next frame.</summary>
	private void Update()
	{
		LTDescr[] snapshot = s_tweens.ToArray();
		for (int i = 0; i < snapshot.Length; i++)
		{
			LTDescr d = snapshot[i];
			if (d.cancelled)
				continue;
			if (d.gameObject == null)
			{
				Remove(d);
				continue;
			}
			if (d.Step(d.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				Remove(d);
				if (d.onComplete != null)
					d.onComplete();
			}
		}
	}

	private static void Remove(LTDescr d)
	{
		d.cancelled = true;
		s_tweens.Remove(d);
	}

	/// <summary>Calls onUpdate with values going from from to to over time seconds.</summary>
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, time, LTDescr.Kind.Value);
		d.from = new Vector3(from, 0f, 0f);
		d.to = new Vector3(to, 0f, 0f);
		return d;
	}

	/// <summary>Turns the object's world rotation to the given Euler angles.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, time, LTDescr.Kind.Rotate);
		d.from = gameObject.transform.eulerAngles;
		d.to = to;
		return d;
	}

	/// <summary>Turns the object by add degrees about a local axis (setTo's x replaces the amount).</summary>
	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr d = Add(gameObject, time, LTDescr.Kind.RotateAroundLocal);
		d.axis = axis;
		d.startRotation = gameObject.transform.localRotation;
		d.to = new Vector3(add, 0f, 0f);
		return d;
	}

	public static void cancel(GameObject gameObject)
	{
		for (int i = s_tweens.Count - 1; i >= 0; i--)
		{
			if (s_tweens[i].gameObject == gameObject)
				Remove(s_tweens[i]);
		}
	}

	public static void cancelAll()
	{
		for (int i = s_tweens.Count - 1; i >= 0; i--)
			Remove(s_tweens[i]);
	}
}
