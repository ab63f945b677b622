// Stand-in for a SuperSplines-style Spline: a Catmull-Rom curve through the spline object's child transforms (its
// nodes, in order), parameter 0..1 spread evenly over the segments, one custom value per node; plus SplineUtils.WrapValue.
using UnityEngine;

public class Spline : MonoBehaviour
{
	/// <summary>Custom value of each node, by child index (missing ones are 0), interpolated linearly.</summary>
	public float[] customValues = new float[0];

	public Vector3 GetPositionOnSpline(float param)
	{
		int count = transform.childCount;
		if (count == 0)
			return transform.position;
		if (count == 1)
			return Node(0);
		int seg;
		float t = Locate(param, count, out seg);
		Vector3 p0 = Node(Mathf.Max(seg - 1, 0)), p1 = Node(seg), p2 = Node(seg + 1), p3 = Node(Mathf.Min(seg + 2, count - 1));
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	public Quaternion GetOrientationOnSpline(float param)
	{
		const float h = 0.001f;
		Vector3 tangent = GetPositionOnSpline(Mathf.Min(param + h, 1f)) - GetPositionOnSpline(Mathf.Max(param - h, 0f));
		return tangent.sqrMagnitude > 0f ? Quaternion.LookRotation(tangent) : Quaternion.identity;
	}

	public float GetCustomValueOnSpline(float param)
	{
		int count = transform.childCount;
		if (count < 2)
			return Custom(0);
		int seg;
		float t = Locate(param, count, out seg);
		return Custom(seg) + (Custom(seg + 1) - Custom(seg)) * t;
	}

	/// <summary>The parameter in start..end of the curve point nearest to point: a scan by step, then
	/// iterations rounds of halving the step around the best one.</summary>
	public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
	{
		float best = start;
		float bestDist = float.MaxValue;
		for (float p = start; p <= end + step * 0.5f; p += step)
		{
			float q = Mathf.Min(p, end);
			float d = (GetPositionOnSpline(q) - point).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = q;
			}
		}
		for (int i = 0; i < iterations; i++)
		{
			step *= 0.5f;
			float[] candidates = { Mathf.Max(best - step, start), Mathf.Min(best + step, end) };
			for (int c = 0; c < 2; c++)
			{
				float d = (GetPositionOnSpline(candidates[c]) - point).sqrMagnitude;
				if (d < bestDist)
				{
					bestDist = d;
					best = candidates[c];
				}
			}
		}
		return best;
	}

	private Vector3 Node(int i)
	{
		return transform.GetChild(i).position;
	}

	private float Custom(int i)
	{
		return i < customValues.Length ? customValues[i] : 0f;
	}

	/// <summary>Segment index and the 0..1 position within it for a curve parameter.</summary>
	private static float Locate(float param, int count, out int seg)
	{
		float f = Mathf.Clamp01(param) * (count - 1);
		seg = Mathf.Min((int)f, count - 2);
		return f - seg;
	}
}

namespace SplineUtilities
{
	public static class SplineUtils
	{
		/// <summary>Maps v into start..end: Loop repeats, PingPong goes back and forth, anything else clamps.</summary>
		public static float WrapValue(float v, float start, float end, WrapMode wrapMode)
		{
			float length = end - start;
			if (length <= 0f)
				return start;
			if (wrapMode == WrapMode.Loop)
				return start + Repeat(v - start, length);
			if (wrapMode == WrapMode.PingPong)
				return start + length - Mathf.Abs(Repeat(v - start, 2f * length) - length);
			return Mathf.Clamp(v, start, end);
		}

		private static float Repeat(float v, float length)
		{
			return v - Mathf.Floor(v / length) * length;
		}
	}
}
