/*
 * Orbits the camera around the target every LateUpdate, steering yaw x, pitch y and radius
 * distance toward goals set by the board's flying state and by nearby geometry. Start waits until
 * target and moveController are assigned, then installs the live delegates; until then LateUpdate
 * does nothing. Each frame, setCurrentMapGO picks which setAngleY variant follows the stance
 * transform, the probes adjust distance and pitch, setDistance clamps and sets the field of view,
 * and the rotation and position are written last. SetDeathParameters swaps the three delegates for
 * death variants, so LateUpdate's own flow stays unchanged. A coroutine refreshes
 * currentYfromLocator every 0.2 s from the nearest map locator.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {
	
	/// <summary>
	/// Orbit radius; setDistance_Lived clamps it to distanceMin..distanceMax each frame.
	/// </summary>
	private float distance = 5.0f;
	
	private float yMinLimit = 20f;
	private float yMaxLimit = 75f;
	
	private float yCurrent = 30f;
	
	private float distanceMin = 2f;
	private float distanceMax = 10f;
	
	/// <summary>
	/// Speed band mapped onto a 70–90 degree field of view; Start fills it from the board's
	/// maxSpeed.
	/// </summary>
	float[] speedRange = new float[2];
	
    public Transform target;
	
	private float velocity;

    [HideInInspector]public Transform currentTerrain;
	
	float startTimeWindow;
	
	[HideInInspector]public bool shaking;
  
	private Transform thisTransform;
	private Transform inputRay;
	private Rigidbody mRigid;
	
	int layerMask = -3073;
	
	[HideInInspector]public MoveController moveController;
	
	[HideInInspector]public bool dead;
	
	float duration = 2f;
	bool startCam = true;
	
	Transform map;
	
	[HideInInspector]public Vector3 nearestLocator = Vector3.zero;
	
	/// <summary>
	/// Yaw and pitch in degrees, combined as Quaternion.Euler(y, x, 0).
	/// </summary>
	private float x;
	private float y;
	
	/// <summary>
	/// Records which probe last hit geometry; timeTouch keeps a hit latched for 1 s after it stops.
	/// </summary>
	enum touchState
	{
		None,
		Forw,
		Righ,
		Left,
	}
	touchState touchTerrain = touchState.None;
	float timeTouch;
	float yCurrentTemp;
	
    IEnumerator Start (){		
	
		mRigid = GetComponent<Rigidbody> ();
      
		startTimeWindow = Time.timeSinceLevelLoad;

	  	// Polls every 0.1 s; the delegates below stay null until both references exist, which is
	  	// what LateUpdate checks.
	  	while (target == null || moveController == null ) {		
         	yield return new WaitForSeconds (0.1f);
      	} 
		setDistance = setDistance_Lived;	  			
		setCurrentMapGO = setCurrentMapGO_Lived;	
	  
		stableGoofy = target.Find ("camera/goofy");
		stableRegular = target.Find ("camera/regular");

	  	currentStable = stableGoofy;

      	thisTransform = transform;
      
      	// Seeds yaw and pitch from the goofy stance transform so the intro blend starts from a
      	// matching angle.
      	Vector3 angles = stableGoofy.eulerAngles;
      	x = angles.y;
      	y = angles.x;
	  
	  	inputRay = transform.Find ("inputRay");
	  
      	if (mRigid) {
         	mRigid.freezeRotation = true;
      	}
      	enabled=true;
		
		// Example: maxSpeed 25 fails the first test and passes the second, giving a band of
		// 25..40.
		if (Base.profile.currentBoard.maxSpeed<21)
		{
			speedRange = new float[] { 15f,25f };
		}else if (Base.profile.currentBoard.maxSpeed<31)
		{
			speedRange = new float[] { 25f,40f };
		}else
		{
			speedRange = new float[] { 30f,45f };
		}
   }
	
	void LateUpdate()
	{
		// Until Start has found the target and the move controller, the delegates are unset and
		// there is nothing to follow.
		if (setCurrentMapGO == null) return;
		setCurrentMapGO();

		// On land or micro the yaw always follows at rate 0.02; in the air it does too when
		// turnTime is zero or under 0.15 s old, at half rate up to 0.3 s, and after that yaw is
		// left unchanged this frame.
		if (moveController.info.flyingState == MoveController.UpDown.Land || moveController.info.flyingState == MoveController.UpDown.Micro)
		{
			setAngleY(0.02f);
		}else
		{
			if (moveController.info.turnTime == 0f)
			{
				setAngleY(0.02f);
			}else
			{
				if ((Time.timeSinceLevelLoad-moveController.info.turnTime)<0.15f)
				{
					setAngleY(0.02f);
				}else if ((Time.timeSinceLevelLoad-moveController.info.turnTime)<0.3f)
				{
					setAngleY(0.01f);
				}				
			}						
		}
		//---------------------------- запрет залезать под сетку и снег

		// узнаем когда снег или сетка перед глазами
		
		if (Time.timeSinceLevelLoad-timeTouch>1) touchTerrain = touchState.None;
		
		// hit is written only by a probe that hits this frame; while a state is merely latched
		// from earlier, hit stays default with distance 0.
		RaycastHit hit;

		// Probes in priority order: a linecast from the root to inputRay, then 3 m rays angled
		// forward-right and forward-left; the first hit wins.
		if (Physics.Linecast (target.root.position, inputRay.position, out hit,layerMask)) {
			timeTouch = Time.timeSinceLevelLoad;
			touchTerrain = touchState.Forw;
		}else if (Physics.Raycast (thisTransform.position,thisTransform.forward/2+thisTransform.right, out hit,3f,layerMask)) {
			timeTouch = Time.timeSinceLevelLoad;
			touchTerrain = touchState.Righ;
		}else if (Physics.Raycast (thisTransform.position,thisTransform.forward/2-thisTransform.right, out hit,3f,layerMask)) {
			timeTouch = Time.timeSinceLevelLoad;
			touchTerrain = touchState.Left;
		}
		
		if (touchTerrain == touchState.Forw) {			
			// The goal reduces to hit.distance; with a latched state and no new hit that goal is
			// 0, so distance is pulled in until setDistance clamps it to distanceMin.
			distance = Mathf.Lerp (distance,distance - (distance-hit.distance),0.05f);
			y = Mathf.Lerp (y,60f,0.06f);
				
		}else if (touchTerrain == touchState.Righ) {
			distance = Mathf.Lerp (distance,5f,0.03f);
			// Each frame a right-side hit adds 0.07 × 3 = 0.21 degrees of yaw; the left case
			// subtracts the same.
			x = Mathf.Lerp (x,x+3f,0.07f);
			y = Mathf.Lerp (y,60f,0.03f);
		}
		else if (touchTerrain == touchState.Left) {	
			distance = Mathf.Lerp (distance,5f,0.03f);
			x = Mathf.Lerp (x,x-3f,0.07f);
			y = Mathf.Lerp (y,60f,0.03f);
		}		
		//----------------------
		if (touchTerrain == touchState.None)
		{
			// Falling backs the camera out to 6 and raises the pitch toward 75.
			if (moveController.info.flyingState == MoveController.UpDown.Down || moveController.info.fallingOn)
			{
				distance = Mathf.Lerp (distance,6f,0.03f);			
				y = Mathf.Lerp (y,75f,0.07f);				
			}else
			{
				distance = Mathf.Lerp (distance,5f,0.02f);	
				SetYCurrent();				
				
			}
			
			yCurrentTemp = Mathf.Clamp (yCurrentTemp,yMinLimit,yMaxLimit);
		}
		//-------------------------				
		setDistance();
				
		
		// shake
		Quaternion rotation = Quaternion.Euler (y, x, 0);
		
		Vector3 targetPosition;
		
		// Shake applies only on a surface; PerlinNoise in about 0..1 moves the look-at height
		// between about 1.5 and 2.5 instead of the fixed 2.
		if (shaking && moveController.info.onSurface) {					
			
			float px = Mathf.PerlinNoise (Time.timeSinceLevelLoad*5,0);
			
			targetPosition = new Vector3 (0,2.5f-px,0);
			
		}else
			targetPosition = new Vector3 (0,2f,0);
	
        // Places the camera distance units behind the rotated view, about the look-at point above
        // the target.
        Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance) + (target.position + targetPosition);	
		
		if (startCam) {			
			// valueTime is elapsed seconds over duration; Slerp clamps t to 1 after 2 s, but
			// startCam ends only once valueTime exceeds 2, that is after 4 s.
			float valueTime = (Time.timeSinceLevelLoad - startTimeWindow) / duration;
			thisTransform.rotation = Quaternion.Slerp (thisTransform.rotation, rotation, valueTime);
			thisTransform.position = Vector3.Slerp (thisTransform.position, position, valueTime);
			if (valueTime > duration) {
				startCam = false;
			}			
		}else
		{
			thisTransform.rotation = rotation;
			thisTransform.position = position;
		}		
		// Saved so the next frame's field of view eases between the previous and current velocity.
		velocity = moveController.info.velocity;
   }       
	
	public void ShakeOn (float time){		
		shaking = true;		
		// Each call schedules its own ShakeOff by name, so overlapping calls end shaking at the
		// earliest expiry.
		Invoke ("ShakeOff", time);
	}
	
	void ShakeOff()
	{
		shaking = false;
	}
      
	/// <summary>
	/// Wraps by a single 360 step, then clamps; 400 becomes 40, which a 20..75 range keeps.
	/// </summary>
	static float ClampAngle(float angle,float min,float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);			
	}
	[HideInInspector]public float currentYfromLocator;
	
	void setAngleY_WithLocators (float index)
	{
		// Example: a 45 degree gap follows at full rate, 80 at half rate, and 90 or more leaves
		// yaw unchanged.
		float deltaY = Mathf.DeltaAngle(currentYfromLocator,currentStable.eulerAngles.y);

		if (Mathf.Abs (deltaY) < 70) {
			x = Mathf.LerpAngle (x, currentStable.eulerAngles.y, index);				
		} else if (Mathf.Abs (deltaY) < 90) {
			x = Mathf.LerpAngle (x, currentStable.eulerAngles.y, index/2);				
		}		
	}
	
	void setAngleY_WithoutLocators (float index)
	{
		x = Mathf.LerpAngle (x, currentStable.eulerAngles.y, index);
	}
	void setAngleY_Death (float index)
	{
	}
	
	/// <summary>
	/// Linear scan for the map child nearest the player by squared distance; zero doubles as the
	/// unset marker, and with no children the stance transform's yaw is returned.
	/// </summary>
	float GetLocatorRotationY()
	{
		if (map == null) return 0f;
		
		float distance = 0f;

		Transform currentLocator = currentStable;
		
		for (int i=0; i<map.childCount; i++) {
			float newDistance = (map.GetChild (i).position-moveController.transform.position).sqrMagnitude;
			if (distance == 0 || newDistance<distance)
			{
				distance = newDistance;
				
				currentLocator = map.GetChild(i);
				nearestLocator = currentLocator.position;
			}		
		}
		
		return currentLocator.eulerAngles.y;			
	}

	void SetYCurrent()
	{
		float speed = 0.03f;
		// Pitch moves at 0.1 when the new goal differs by more than 2 degrees, otherwise at 0.03.
		if (Mathf.Abs (yCurrentTemp - yCurrent)>2f) speed = 0.1f;
		
		yCurrent = yCurrentTemp;
		
		y = Mathf.Lerp (y,yCurrent,speed);
	}

	Transform stableGoofy;
	Transform stableRegular;
	Transform currentStable; 

	//----------------------- функция distance
	
	delegate void FrameStep();
	FrameStep setDistance;
	
	void setDistance_Lived()
	{
		y = ClampAngle(y, yMinLimit, yMaxLimit);
		distance = Mathf.Clamp (distance, distanceMin, distanceMax);

		// Example: band 25..40 and smoothed speed 32.5 give InverseLerp 0.5, so 80 degrees; speeds
		// outside the band clamp to 70 or 90.
		Camera.main.fieldOfView = Mathf.Lerp (70f,90f,Mathf.InverseLerp (speedRange[0],speedRange[1],Mathf.Lerp (velocity,moveController.info.velocity,0.05f)));
	}
	void setDistance_Dead()
	{
		// Drifts out toward distanceMax with no clamp on pitch or radius.
		distance = Mathf.Lerp (distance,distanceMax,0.01f);		
	}
	//----------------------- функция location
	
	
	delegate void AngleStep (float index);
	AngleStep setAngleY;
	
	//----------------------- функция map
	
	FrameStep setCurrentMapGO;
	
	bool corotineWork;
	
	/// <summary>
	/// Re-run every frame, so a change of currentTerrain or of its Map child switches the yaw mode
	/// at once.
	/// </summary>
	void setCurrentMapGO_Lived()
	{
		if (currentTerrain==null)
		{
			setAngleY = setAngleY_WithoutLocators;
			return;
		}
		Transform currentMap = currentTerrain.Find ("Map");
		if (currentMap == null)
		{
			StopAllCoroutines();
			corotineWork  = false;
			
			setAngleY = setAngleY_WithoutLocators;	
		}
		else
		{		
			setAngleY = setAngleY_WithLocators;			
			
			map = currentMap;
			// corotineWork keeps a second poller from starting; it is cleared only when the Map
			// child is missing.
			if (!corotineWork) StartCoroutine (GetCurrentYfromLocator ());			
		}
	}
	
		IEnumerator GetCurrentYfromLocator ()
	{
		corotineWork = true;
		while (true) {
			currentYfromLocator = GetLocatorRotationY ();

			yield return new WaitForSeconds (0.2f);
		}
	}
	void setCurrentMapGO_Dead()
	{
		
	}
	//---------------------------
	
	public void SetDeathParameters()
	{
		StopAllCoroutines();
		corotineWork  = true;
		
		setAngleY = setAngleY_Death;	
		
		dead = true;
		
		yMinLimit = 50f;
		
		setDistance = setDistance_Dead;
		setCurrentMapGO = setCurrentMapGO_Dead;
	}
	/// <summary>
	/// Chooses the stance transform whose yaw the camera follows.
	/// </summary>
	public void SetCurrentStable (bool goofy)
	{
		if (goofy) {
			currentStable = stableGoofy;
		} else {
			currentStable = stableRegular;	
		}
	}
}
