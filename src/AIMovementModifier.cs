/*
 * Looks up the AIEnemy component on the same GameObject once, at Start.
 */
using UnityEngine;

public class AIMovementModifier : MonoBehaviour {

	private AIEnemy enemy;

	// Use this for initialization
	void Start () {
		enemy = GetComponent<AIEnemy>();
	}
	
	void OnTriggerEnter (Collider collider) {

	}

	void OnTriggerExit (Collider collider)
	{
	}
}
