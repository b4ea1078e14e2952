using UnityEngine;

public class SnowFall : MonoBehaviour
{
	Vector3 prevPos;
	ParticleSystem ps;

	float constantSpawnRate;

	void Start()
	{
		ps = GameObject.Find("SnowFall").GetComponent<ParticleSystem>();
		constantSpawnRate = ps.emissionRate;
	}

	void Update()
	{

		// don't update if no time has passed (prevents divide by 0 error)
		if (Time.deltaTime <= 0)
			return;

		// move the particle system gameobject with the camera
		Vector3 newPos = Camera.main.transform.position;
		Vector3 dPos = newPos - prevPos;

		float speed = dPos.magnitude;
		
		dPos.Normalize();
		
		// prevPos is not updated here, so slow movement builds up until it passes 0.01 in one
		// step.
		if (speed < 0.01f)		// if camera is not moving, don't do anything
			return;

		Matrix4x4 camMat = Camera.main.worldToCameraMatrix;
		
		Vector3 down = -new Vector3(camMat.m02, camMat.m12, camMat.m22);
		float dot = Vector3.Dot(down, dPos);

		// Camera speed per second over 20, clamped. E.g. 10 units/s gives 0.5.
		float speedFactor = Mathf.Clamp01((speed / Time.deltaTime) / 20);

		float offset = 20 * Mathf.Abs(dot) * speedFactor;
		
		// Offset reaches at most 20 units, when motion is fully along down at 20+ units/s.
		transform.position = newPos + down * offset;
			
		
		// Emission ranges from 0.5× to 1.5× the starting rate.
		ps.emissionRate = constantSpawnRate * (speedFactor + 0.5f);
		
		prevPos = newPos;

	}
}
