/*
 * Turns every child of this object to face the main camera each frame, using the camera transform
 * cached at Start.
 */
using UnityEngine;

public class BilboardsRotate : MonoBehaviour
{
	private Transform targetCamera;

	private void Start()
	{
		targetCamera = Camera.main.transform;
	}

	private void Update()
	{
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child != null)
				child.LookAt(targetCamera);
		}
	}
}
