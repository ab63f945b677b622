// Stand-in for NGUI's NGUITools: the UI sound volume setting and AddChild. Plays nothing.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume { get; set; } = 1f;

	/// <summary>A copy of the prefab placed under the parent with an identity local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
