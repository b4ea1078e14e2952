/*
 * Draws a red 5-unit wire sphere and a green 7-unit forward line as editor gizmos.
 */
using UnityEngine;

public class DirectionHighlight : MonoBehaviour {

	void OnDrawGizmos(){
		var current = transform.position;
		var forward = transform.forward;

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (current, 5.0f);

		Gizmos.color = Color.green;
		Gizmos.DrawLine (current, current + forward * 7.0f);

	}
}
