/*
 * On the first Player entry, disables itself and reports a tree collision to the rider's root
 * MoveController.
 */
using UnityEngine;

public class BreakTreeCollision : MonoBehaviour {

	bool canUse = true;

	void OnTriggerEnter (Collider other) {

		if(other.CompareTag("Player")&& canUse)
		{
			canUse = false;
			enabled = false;
			other.transform.root.GetComponent<MoveController>().BreakTreesCollision();
		}
	}
}
