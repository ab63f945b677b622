// Stand-in for Stan's Assets' SA_Singleton<T>: the first use of Instance/instance finds a live T or makes a GameObject carrying one.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType<T>();
				if (s_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					Object.DontDestroyOnLoad(go);
					s_instance = go.AddComponent<T>();
				}
			}
			return s_instance;
		}
	}

	public static T instance { get { return Instance; } }
}
