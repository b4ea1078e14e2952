/*
 * Steps the character's Animator_OWN every frame and lets A and D spin the body about the vector
 * from this object to the MoveController's head.
 */
using UnityEngine;

public class MoveDebug : MonoBehaviour {

private float Forw;
public Transform trRayForward;
public Transform trRayBack;
private RaycastHit hitF;
private RaycastHit hitB;
public float rayLength = 1000;
private int layerMask = 1 << 8;
public Quaternion targetRotation;
public Animator_OWN animator;
public MoveController moveController;
Transform head;
private float speed = 10;

private float upRayPoint = 3;

	void Start () {
		animator = GetComponent<Animator_OWN> ();
		moveController = GetComponent<MoveController>();
		// Readies the animator as MoveController.Start does, so it can be stepped without the mover.
		animator.Start_fromMC ();
	}

	void Update () {
		Vector3 upVector = moveController.head.position - transform.position;

		if(Input.GetKey(KeyCode.A))
		{
			// Rotate takes the scaled vector as Euler degrees, so a head offset of (0, 2, 0) turns
			// the body 20 degrees about local Y each frame.
			transform.Rotate (upVector * speed, Space.Self);
		}
		else if(Input.GetKey(KeyCode.D))
		{ 
			transform.Rotate (-upVector * speed, Space.Self);
		}
		animator.playAnimations ();
	}

	void OnGUI(){
}
	/// <summary>
	/// Casts down onto layer 8 only, from 3 units above the forward and back ray points, and
	/// returns forward hit minus back hit; a missed ray counts as the origin.
	/// </summary>
	Vector3 Direction(){
		Vector3 hitPointF = Vector3.zero;
		Vector3 hitPointB = Vector3.zero;
		Vector3 forwPointMinBack = Vector3.zero;

		Vector3 forw = moveController.trRayForward.position + Vector3.up * upRayPoint;
		Vector3 back = moveController.trRayBack.position + Vector3.up * upRayPoint;
		if (Physics.Raycast (forw, -Vector3.up, out hitF, rayLength, layerMask) ) {
			hitPointF = hitF.point;
			Debug.DrawLine (forw, hitF.point, Color.red);
		}
		if (Physics.Raycast (back, -Vector3.up, out hitB, rayLength, layerMask) ) {
			
			hitPointB = hitB.point;
			
			Debug.DrawLine (back, hitB.point, Color.red);
		}
			forwPointMinBack = hitPointF - hitPointB;


		return forwPointMinBack;
}
}
