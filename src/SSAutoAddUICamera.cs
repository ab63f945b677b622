/*
 * Attaches a UICamera component to this GameObject during Awake.
 */
using UnityEngine;

public class SSAutoAddUICamera : MonoBehaviour {
    void Awake () {
        // Awake runs before Start, so UICamera exists early.
        this.gameObject.AddComponent<UICamera>();
    }
}
