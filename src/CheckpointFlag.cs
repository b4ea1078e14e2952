/*
 * Marks a checkpoint linked to the next one through nextCheckpoint, and draws editor gizmos for
 * it: a green 7-unit line toward local -x, a red one toward +x, and a blue line to the next
 * checkpoint.
 */
using UnityEngine;

public class CheckpointFlag : MonoBehaviour {
	public GameObject nextCheckpoint;

	public bool HasPair()
	{
		return transform.childCount > 1;
	}

	public void DeletePair()
	{
		// Needs at least two children; PairUnpair calls it only after HasPair confirms that.
		Transform another = transform.GetChild (1);
		if (another != null)
			DestroyImmediate(another.gameObject);
	}

	GameObject GetChild(string name)
	{
		Transform another = transform.FindChild (name);
		if(another != null)
			return another.gameObject;
		return null;
	}

	public void PairUnpair()
	{
		if (!HasPair ()) {
        } else {
			DeletePair();
		}
	}

	public CheckpointFlag getNextCheckpointFlag()
	{
		// Returns null when nextCheckpoint is unset or has no CheckpointFlag.
		if (nextCheckpoint == null)
			return null;
		return nextCheckpoint.GetComponent<CheckpointFlag>();
	}

	void OnDrawGizmos(){
		Vector3 current = transform.position;

        Vector3 currentFlat = -transform.right;

		Gizmos.color = Color.green;
		Gizmos.DrawLine (current, current + currentFlat * 7.0f);

		Gizmos.color = Color.red;
		Gizmos.DrawLine (current, current - currentFlat * 7.0f);

		CheckpointFlag next = getNextCheckpointFlag ();

		if (next != null) {
			Vector3 nextNode = next.transform.position;
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(current,nextNode);
		}
	}
}
