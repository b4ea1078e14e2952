/*
 * Replays a recorded run for a non-player rider. Start loads an array of MoveData samples from
 * streaming assets and copies shading thresholds and track colors from the player rider. Once
 * LetsGo is called, FixedUpdate moves the rigidbody between consecutive samples spaced timeStep
 * seconds apart. Update uses the flags copied from the current sample to choose braking, falling,
 * jump and idle animations and their additive layers. Update also samples the lightmap under the
 * rider to dim its lights in shadow. When the samples run out, the win animation plays and replay
 * stops.
 */
using UnityEngine;
using System.Collections;


public class NPCcontroller : MonoBehaviour {
	[System.Serializable]
	public struct MoveData {
		public float[] pos;
		public float[] rot;
		public bool jump_prew;
		public bool jump;
		public bool breakOn;
		public bool fallingOn;
		public bool jump_rot;
		public bool down;

		public MoveData(float[] vector3, float[] quaternion, bool jump_prew, bool jump, bool breakOn, bool fallingOn, bool jump_rot, bool down) {
			this.pos = vector3;
			this.rot = quaternion;
			this.jump_prew = jump_prew;
			this.jump = jump;
			this.breakOn = breakOn;
			this.fallingOn = fallingOn;
			this.jump_rot = jump_rot;
			this.down = down;
		}
	}

	bool start;
	/// <summary>
	/// Stays all empty until LoadPathFile replaces it. Empty slots have a null pos, which
	/// InterpolateBody treats as the end, so calling LetsGo before the load finishes ends replay at
	/// once.
	/// </summary>
	MoveData[] traffic = new MoveData[1000];
	[HideInInspector]
	public float velocity;
	[HideInInspector]
	public bool fallingOn, onSurface;
	[HideInInspector]
	public float turn;
	Vector3 posFrom, posTo;
	Quaternion rotFrom, rotTo;

	float startTime;
	bool jump_prew, jump;
	bool idleStay;
	bool breakOn, jump_rot;
	bool down_landing;
	bool fallingCont, jumpCont;

	float downTime;
	ownIkLimb IKleft;
	ownIkLimb IKright;

	string jump_name;

	public float shadowLerpIndex;
	public bool terrainRocks;

	Transform locator;

	Light[] suns;
	float[,] sunsMaxIntens;

	/// <summary>
	/// 256 selects only layer 8, the ground layer that CheckLightMaps raycasts against.
	/// </summary>
	private int LAYER_MASK = 256;
	private float timeStep = 0.2f;
	float redMax;
	float redMin;
	float green;
	Transform rider;


	//animations
	AnimationState idleR;
	AnimationState idleL;
	AnimationState UP_prew, UP_final, idle_of_speed, L_idle_of_speed, random_ravnovesie;
	AnimationState tormoz, tormoz_L;
	AnimationState falling, falling_short, anim_fallig;
	AnimationState jumpR, jumpR_spine, jump_idle2, jump_idle3, jump_idle4;
	AnimationState down, down_hard;


	private float animStepOffset;
	private RaycastHit hit;

	void Start () {
		StartCoroutine(LoadPathFile("location" + Loder.info.location + "/" + Loder.info.route + ".txt"));
		IKleft = transform.Find("ikLeft").GetComponent<ownIkLimb>();
		IKright = transform.Find("ikRight").GetComponent<ownIkLimb>();

		rider = Loder.rider.transform;
		MoveController MC = (MoveController)rider.GetComponent("MoveController");
		redMax = MC.redMax;
		redMin = MC.redMin;
		green = MC.green;

		SnowTrack ST = Loder.rider.transform.Find("board").GetComponent<SnowTrack>();
		SnowTrackNPC STnpc = transform.Find("board").GetComponent<SnowTrackNPC>();
		STnpc.colorAdj = ST.colorAdj;
		STnpc.colorAdjShadow = ST.colorAdjShadow;

		locator = transform.Find("locator");

		// A board max speed of 20 or less gives 0.24 seconds per sample, and 40 or more gives
		// 0.18. For example, a max speed of 30 gives 0.21.
		timeStep = Mathf.Lerp(0.24f, 0.18f, Mathf.InverseLerp(20, 40, Base.profile.currentBoard.maxSpeed));

		GameObject NPClights = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/NPClights"), Vector3.zero, Quaternion.identity);
		suns = NPClights.GetComponentsInChildren<Light>();

		// Row 0 holds each light's full intensity and row 1 holds a third of it. CheckLightMaps
		// blends between the two rows.
		sunsMaxIntens = new float[2, NPClights.transform.childCount];
		for (int i=0; i<NPClights.transform.childCount; i++)
		{
			sunsMaxIntens[0, i] = suns[i].intensity;
			sunsMaxIntens[1, i] = suns[i].intensity / 3.0f;
		}

		//init animations
		idleR = animation["idle_R"]; 												idleR.wrapMode = WrapMode.Loop;	
		idleL = animation["idle_L"]; 												idleL.wrapMode = WrapMode.Loop;	
		// UP_prew, the two speed layers and the balance sway stay enabled, and their weight or
		// normalized time is driven every frame. The down clips on layer 5 start disabled until
		// PlayDownAnimation enables them.
		UP_prew = animation["jump_UP_idle_prew_R"]; 		UP_prew.layer = 3;	 	UP_prew.blendMode = AnimationBlendMode.Blend;  	UP_prew.wrapMode = WrapMode.ClampForever;	UP_prew.weight = 0;			UP_prew.enabled = true;
		UP_final = animation["jump_UP_idle_final_R"]; 		UP_final.layer = 7;	 	
		idle_of_speed = animation["add_idle_of_speed"]; 	idle_of_speed.layer = 1;idle_of_speed.blendMode = AnimationBlendMode.Blend;idle_of_speed.wrapMode = WrapMode.ClampForever;idle_of_speed.weight = 1;idle_of_speed.enabled = true;
		L_idle_of_speed = animation["L_add_idle_of_speed"]; L_idle_of_speed.layer = 1;L_idle_of_speed.blendMode = AnimationBlendMode.Blend;L_idle_of_speed.wrapMode = WrapMode.ClampForever;L_idle_of_speed.weight = 1;L_idle_of_speed.enabled = true;
		random_ravnovesie = animation["add_random_ravnovesie"];random_ravnovesie.layer = 2;random_ravnovesie.blendMode = AnimationBlendMode.Blend;random_ravnovesie.wrapMode = WrapMode.Loop;random_ravnovesie.weight = 0;random_ravnovesie.enabled = true;
		tormoz = animation["tormoz"]; 			tormoz.wrapMode = WrapMode.Loop;
		tormoz_L = animation["tormoz_L"];	 	tormoz_L.wrapMode = WrapMode.Loop;
		falling = animation["falling"];			falling.wrapMode = WrapMode.Once;		falling.layer = 7;
		falling_short = animation["falling_short"];	falling_short.wrapMode = WrapMode.Once;	falling_short.layer = 7;
		jumpR = animation["jump_idle_R"];		jumpR.wrapMode = WrapMode.Loop;
		jumpR_spine = animation["jump_spine_idle_R"];	jumpR_spine.wrapMode = WrapMode.Loop;
		jump_idle2 = animation["jump_idle2"];	jump_idle2.wrapMode = WrapMode.Loop;
		jump_idle3 = animation["jump_idle3"];	jump_idle3.wrapMode = WrapMode.Loop;
		jump_idle4 = animation["jump_idle4"];	jump_idle4.wrapMode = WrapMode.Loop;
		down = animation["add_down_R"];			down.layer = 5;		down.blendMode = AnimationBlendMode.Blend;		down.wrapMode = WrapMode.Once;		down.weight = 0; 		down.enabled = false; 
		down_hard = animation["add_down_hard"];	down_hard.layer = 5;	down_hard.blendMode = AnimationBlendMode.Blend;		down_hard.wrapMode = WrapMode.Once;	down_hard.weight = 0; 	down_hard.enabled = false; 
	}

	public void LetsGo () {
		start = true;
		// All sample indices are measured from this moment.
		startTime = Time.timeSinceLevelLoad;
	}

	void InterpolateBody()
	{
		// For example, 1.05 seconds after LetsGo with a step of 0.2 gives a pathIndex of 5.25,
		// which means sample 5, blended 25 percent toward sample 6.
		float pathIndex = (Time.timeSinceLevelLoad - startTime) / timeStep;
		int sample = (int)Mathf.Floor(pathIndex);
		// The end of the recording is detected by the array's end or an unfilled slot after the
		// current sample; the win animation starts and replay stops there.
		if (sample + 1 >= traffic.Length || traffic[sample+1].pos == null)
		{
			StartCoroutine(PlayWinAnimation());
			start = false;
			return;
		}

		animStepOffset = pathIndex - sample;

		posFrom = new Vector3(traffic[sample].pos[0], traffic[sample].pos[1], traffic[sample].pos[2]);
		posTo = new Vector3(traffic[sample+1].pos[0], traffic[sample+1].pos[1], traffic[sample+1].pos[2]);
		rotFrom = new Quaternion(traffic[sample].rot[0], traffic[sample].rot[1], traffic[sample].rot[2], traffic[sample].rot[3]);
		rotTo = new Quaternion(traffic[sample+1].rot[0], traffic[sample+1].rot[1], traffic[sample+1].rot[2], traffic[sample+1].rot[3]);

		// Flags come from the earlier sample only and are not interpolated.
		jump_prew = traffic[sample].jump_prew;
		jump = traffic[sample].jump;
		breakOn = traffic[sample].breakOn;
		fallingOn = traffic[sample].fallingOn;
		jump_rot = traffic[sample].jump_rot;
		down_landing = traffic[sample].down;

		rigidbody.MovePosition(Vector3.Lerp(posFrom, posTo, animStepOffset));
		rigidbody.MoveRotation(Quaternion.Lerp(rotFrom, rotTo, animStepOffset));
	}

	void FixedUpdate()
	{
		if (start)
		{
			InterpolateBody();
		}
	}

	void Update () {
		if (start){
			velocity = rigidbody.velocity.magnitude;
			turn = transform.eulerAngles.z;

			CheckLightMaps();

			// Braking takes priority over falling, falling over a jump spin, and a jump spin over
			// idle. fallingCont makes a fall trigger once until CanFalling clears it.
			if (breakOn)
			{
				if (idleStay)
				{animation.CrossFade(tormoz.name, 0.17f);}
				else
				{animation.CrossFade(tormoz_L.name, 0.17f);}
			}
			else if (fallingOn && (fallingCont == false))
			{
				fallingCont = true;
				FallingON(velocity);
			}
			else if (jump_rot)
			{
				if (jumpCont == false)
				{
					jumpCont = true;
					ChangeJumpAnimation();
				}
				animation.CrossFade(jump_name, 0.6f);
				PlayZeroStayAnimations();
			}
			else
			{
				jumpCont = false;
				// Moving with the facing direction selects the right-stance idle and jump-up clip;
				// otherwise the left-stance ones are used.
				float dot = Vector3.Dot(transform.forward.normalized, rigidbody.velocity.normalized);
				if (dot > 0)
				{
					idleStay = true;
					animation.CrossFade(idleR.name, 0.8f);
					UP_final = animation["jump_UP_idle_final_R"];	UP_final.layer = 7;
				}
				else
				{
					idleStay = false;
					animation.CrossFade(idleL.name, 0.8f);
					UP_final = animation["jump_UP_idle_final_L"];	UP_final.layer = 7;
				}

				AddJumpUPAnimation();
				AddSpeedIdle();


				if (jump)
				{
					PlayJumpUPAnimation();
				}
				// While the down flag is set, downTime holds its start time. When the flag clears,
				// the held time chooses the landing clip, unless a fall is in progress.
				if (down_landing)
				{
					if (downTime == 0)
						downTime = Time.timeSinceLevelLoad;
				}
				else if (downTime > 0)
				{
					if (fallingCont == false)
						PlayDownAnimation(downTime);

					downTime = 0;
				}
			}
		}
	}

	public void CheckLightMaps()
	{
		// Casts down 1.3 units from the locator onto layer 8.
		if (Physics.Raycast(locator.position, -transform.up, out hit, 1.3f, LAYER_MASK))
		{
			onSurface = true;
			// Surfaces without a renderer or without the NoHeadCollision or Rock tag keep the last
			// shadow value and rock flag.
			if (hit.transform == null || hit.transform.renderer == null || (!hit.transform.CompareTag("NoHeadCollision") && !hit.transform.CompareTag("Rock")))
				return;

			if (hit.transform.CompareTag("Rock"))
			{
				terrainRocks = true;
			}
			else
			{
				Renderer rend = hit.transform.renderer;
				LightmapData lightMapData = LightmapSettings.lightmaps[rend.lightmapIndex];
				Texture2D lightmapTex = lightMapData.lightmapFar;
				Vector2 lightMapCoord = hit.lightmapCoord;
				Color col = lightmapTex.GetPixelBilinear(lightMapCoord.x, lightMapCoord.y);

				// A red value at redMax gives 0, meaning full light, and at redMin gives 1,
				// meaning a third of the light. Values outside that range are clamped.
				shadowLerpIndex = Mathf.InverseLerp(redMax, redMin, col.r);

				Texture2D maskTex = (Texture2D)rend.material.GetTexture("_BlendMaskTex");
				if (maskTex != null)
				{
					col = maskTex.GetPixelBilinear(lightMapCoord.x, lightMapCoord.y);
					// A green value in the blend mask at or above the threshold marks the ground
					// as rocks.
					if (col.g >= green)
					{
						terrainRocks = true;
					}
					else
					{
						terrainRocks = false;
					}
				}
			}
		}
		else
		{
			onSurface = false;
		}


		// While airborne, the lights keep their last intensity.
		if (onSurface)
		{
			for (int i=0; i<suns.Length; i++)
			{
				suns[i].intensity = Mathf.Lerp(sunsMaxIntens[0, i], sunsMaxIntens[1, i], shadowLerpIndex);
			}
		}
	}


	void PlayZeroStayAnimations()
	{
		idle_of_speed.enabled = false;
		L_idle_of_speed.enabled = false;
		random_ravnovesie.enabled = false;
	}

	void PlayDownAnimation(float time)
	{
		// A hold under 1 second weights the light down clip over -0.7 to 1, so 0.15 seconds gives
		// 0.5. A longer hold weights the hard clip over 0.7 to 3, so 1.85 seconds gives 0.5, and a
		// hold over 3 seconds plays the pain sound.
		float t = Time.timeSinceLevelLoad - time;
		float blend = 0;
		AnimationState anim;

		if (t < 1.0f)
		{
			anim = down;
			blend = Mathf.InverseLerp(-0.7f, 1f, t);
			anim.weight = blend;
		}
		else
		{
			anim = down_hard;
			blend = Mathf.InverseLerp(0.7f, 3f, t);
			anim.weight = blend;
			if (t > 3)
			{
				SoundsController.sounder.PlaySexSound ("pain", 7);
			}
			else
			{
				SoundsController.sounder.PlaySexSound ("down", 2);
			}
		}

		anim.wrapMode = WrapMode.Once;
		anim.enabled = true;
	}

	void AddSpeedIdle()
	{
		idle_of_speed.enabled = true;
		L_idle_of_speed.enabled = true;

		if (idleStay)
		{
			// Speed 0 to 35 sets the active stance's speed pose from 0 to 1, eased 30 percent per
			// frame, while the other stance eases back to 0.
			idle_of_speed.normalizedTime = Mathf.Lerp(idle_of_speed.normalizedTime, Mathf.InverseLerp(0, 35, velocity), 0.3f);
			L_idle_of_speed.normalizedTime = Mathf.Lerp(L_idle_of_speed.normalizedTime, 0, 0.3f);
		}
		else
		{
			L_idle_of_speed.normalizedTime = Mathf.Lerp(L_idle_of_speed.normalizedTime, Mathf.InverseLerp(0, 35, velocity), 0.3f);
			idle_of_speed.normalizedTime = Mathf.Lerp(idle_of_speed.normalizedTime, 0, 0.3f);
		}

		random_ravnovesie.enabled = true;
		// The balance sway fades in below speed 15 and fades out above it, 10 percent per frame.
		if (velocity < 15)
		{
			random_ravnovesie.weight = Mathf.Lerp(random_ravnovesie.weight, 1, 0.1f);
		}
		else
		{
			random_ravnovesie.weight = Mathf.Lerp(random_ravnovesie.weight, 0, 0.1f);
		}
	}


	void AddJumpUPAnimation()
	{
		UP_prew.enabled = true;
		if (jump_prew)
		{
			UP_prew.weight = Mathf.Lerp(UP_prew.weight, 1, 0.2f);
		}
		else
		{
			// Snapping to zero below 0.07 ends the easing, which would otherwise only approach
			// zero.
			if (UP_prew.weight < 0.07f)
			{
				UP_prew.weight = 0;
			}
			else
			{
				UP_prew.weight = Mathf.Lerp(UP_prew.weight, 0, 0.2f);
			}
		}
	}


	void PlayJumpUPAnimation()
	{
		// Stopping the clip first makes it restart from the beginning on every frame the jump flag
		// is set.
		if (animation.IsPlaying(UP_final.name))
			animation.Stop(UP_final.name);

		animation.CrossFade(UP_final.name, 0.1f, PlayMode.StopSameLayer);
	}


	void FallingON (float speed)
	{
		// Above speed 20 the long fall clip plays, otherwise the short one. Leg IK is switched off
		// for the clip's length.
		if (speed > 20)
		{
			anim_fallig = falling;
		}
		else
		{
			anim_fallig = falling_short;
		}
		animation.CrossFade(anim_fallig.name);

		IKleft.transition = 0;
		IKright.transition = 0;

		Invoke("FallingOff", anim_fallig.length);
	}
	/// <summary>
	/// Once the clip ends, IK eases back in every 0.01 seconds, and another fall is allowed 3
	/// seconds later.
	/// </summary>
	void FallingOff()
	{
		CancelInvoke("IKreturn");
		Invoke("CanFalling", 3);
		InvokeRepeating("IKreturn", 0.1f, 0.01f);
	}
	void CanFalling()
	{
		fallingCont = false;
	}
	void IKreturn()
	{
		IKleft.transition = Mathf.Lerp(IKleft.transition, 1, 0.1f);
		IKright.transition = Mathf.Lerp(IKright.transition, 1, 0.1f);
		// The easing stops once the left limb passes 0.97.
		if (IKleft.transition > 0.97f)
		{
			CancelInvoke("IKreturn");
		}
	}



	void ChangeJumpAnimation()
	{
		// Each of the five jump poses has a 20 percent chance. jumpCont keeps the choice until the
		// jump-spin stretch ends.
		int randomValue = Random.Range(0, 100);
		if (randomValue < 20)
		{
			jump_name = jumpR.name;
		}
		else if (randomValue < 40)
		{
			jump_name = jumpR_spine.name;
		}
		else if (randomValue < 60)
		{
			jump_name = jump_idle2.name;
		}
		else if (randomValue < 80)
		{
			jump_name = jump_idle3.name;
		}
		else
		{
			jump_name = jump_idle4.name;
		}
	}


	IEnumerator PlayWinAnimation () {
		animation.CrossFade("win_to_tired", 1, PlayMode.StopAll);
		// Checks every 0.01 seconds until the transition clip ends, then cross-fades to the
		// looping tired idle.
		while (animation.IsPlaying("win_to_tired"))
			yield return new WaitForSeconds(0.01f);
		animation.CrossFade("win_to_tired_idle", 3);
	}



	IEnumerator LoadPathFile(string file) {
		string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, file);
		byte[] myBuff = null; 
		// Paths containing a scheme are fetched with WWW; other paths are read directly from disk.
		if (filePath.Contains("://")){
			WWW www = new WWW(filePath); yield return www; myBuff = www.bytes;
		}else
			myBuff = System.IO.File.ReadAllBytes(filePath);

		System.IO.Stream dataStream = new System.IO.MemoryStream();
		int i = 0;
		while (i < myBuff.Length) {dataStream.WriteByte(myBuff[i]); i++;} dataStream.Position = 0;

		try{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			traffic = ((NPCcontroller.MoveData[])binF.Deserialize(dataStream));
		}
		catch (System.Runtime.Serialization.SerializationException ex){
			Debug.LogError("_____ " + ex.Message);}
		finally {
			dataStream.Close();
		}
	}
}
