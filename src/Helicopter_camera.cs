/*
 * Chase camera that stays 8 units behind and 3 above its target, easing its yaw and height toward
 * the target's each frame.
 */
using UnityEngine;

public class Helicopter_camera : MonoBehaviour {

	public Transform target;
	float distance = 8.0f;
	float height = 3.0f;
	float heightDamping = 2.0f;
	float rotationDamping = 3.0f;

	void LateUpdate(){
			if (!target)
				return;

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damping times deltaTime is the fraction of the gap closed per frame, e.g. at 60 fps the
		// yaw closes 3/60 = 5 percent of it.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;

		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

		transform.LookAt(target);
	}
}
