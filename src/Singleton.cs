using UnityEngine;

/// <summary>
/// A scene component reached through a static: the instance that woke last. Null before its scene is loaded.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T mInstance;

	protected virtual void Awake()
	{
		mInstance = this as T;
	}

	public static T GetInstance()
	{
		return mInstance;
	}
}
