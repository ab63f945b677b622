using UnityEngine;

public class Debug_DestroyInRelease : MonoBehaviour
{
	#if !UNITY_EDITOR && !DEBUG_MODE
	void Awake() {
		if (this.gameObject != null) {
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
	#endif

}
