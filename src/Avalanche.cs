/*
 * Starts an avalanche after a random 3 to 15 second delay and keeps it behind the rider along the
 * rider's move direction. MoveAvalanche updates a simulated distance every half second. That
 * distance comes from a speed derived from the board's maximum speed, minus a share of the rider's
 * velocity. Update turns the distance into how far back the avalanche is drawn, and MoveAvalanche
 * shakes the camera when it closes in.
 */
using UnityEngine;

public class Avalanche : MonoBehaviour {
	public AudioClip avalancheLoop;
	public MeshRenderer[] rends;

	private float avalSpeed;
	private float t;
	private float avalDistance;
	private MoveController moveController;

	private CameraController camController;

	void Start () {
		Invoke("StartAvalanche", Random.Range(3,15));
		moveController = Loder.rider.GetComponent<MoveController>();
		camController = Camera.main.GetComponent<CameraController>();
	}


	void Update () {
		transform.forward = moveController.moveDirection;
		// Distance 5 to 50 maps to 0 to 15 units behind the rider's ground hit point and is
		// clamped. For example, a distance of 27.5 gives 7.5.
		transform.position =  moveController.hitCurrent.point - transform.forward * Mathf.Lerp(0, 15, Mathf.InverseLerp(5, 50, avalDistance));


		float ofs = Time.timeSinceLevelLoad * 3;
		foreach (MeshRenderer rend in rends) {
			rend.material.mainTextureOffset = new Vector2(-ofs, 0);
		}
	}

	void StartAvalanche()
	{
		animation["idle"].speed = 2;
		animation.Play("idle");
		audio.Play();
		Invoke("SoundLoop", 6);
		foreach (MeshRenderer rend in rends) {
			rend.enabled = true;
		}

		avalDistance = Random.Range(50, 100);
		float randomDelta = Random.Range(0.20f, 0.27f);
		avalSpeed = Base.profile.currentBoard.maxSpeed * randomDelta;
		Debug.Log("MaxSpeed: " + Base.profile.currentBoard.maxSpeed + "  randDelta: " + randomDelta + "  Speed: " + avalSpeed);

		InvokeRepeating("MoveAvalanche", 2, 0.5f);
		CursorController.cursorController.StartMessageTimer(Base.texts[42], CursorController.cursorController.COLOR_ALARM);
	}

	void MoveAvalanche()
	{
		camController.shaking = false;
		// Each tick closes by the ramped avalanche speed and opens by 20 to 25 percent of the
		// rider's velocity. That share falls from 0.25 to 0.20 as finished levels go from 0 to 50,
		// so a fast enough rider gains distance.
		avalDistance -= Mathf.Lerp(0, avalSpeed, t) - moveController.info.velocity * Mathf.Lerp(0.25f, 0.20f, Mathf.InverseLerp(0, 50, Base.profile.totalLevelFinished));
		t += 0.05f;
		// Shaking is reset each tick and stays on only within 20. Inside that range the ramp is
		// pinned at 0.8, or 0.7 within 10, so it stops growing.
		if (avalDistance < 10)
		{
			t = 0.7f;
			camController.shaking = true;
		}
		else if (avalDistance < 20)
		{
			t = 0.8f;
			camController.shaking = true;
		}
		CursorController.cursorController.best.avalancheDist = avalDistance;
	}

	void SoundLoop()
	{
		audio.clip = avalancheLoop;
		audio.loop = true;
		audio.Play();
	}
}
