/*
 * Draws a board's two snow-spray trails and bends them with the rider's motion. Each frame Update
 * scrolls both trail textures. It fades them in while the MoveController reports the board landed
 * or descending above speed 5 with no trick, and fades them out otherwise. While they are visible,
 * PositionForward drags one bone pair to where its locator was several frames earlier, and
 * SetTurns swings, offsets and stretches the trails by the current turn. SavePositionData ends
 * every Update, filling the ring buffers that PositionForward reads.
 */
using UnityEngine;

public class BoardSnowEffect : MonoBehaviour {

	private MoveController moveController;

	private Animator_OWN animator;

	private SkinnedMeshRenderer lt;
	private SkinnedMeshRenderer rt;

	private Transform bone_L2;
	private Transform bone_L3;
	private Transform bone_R2;
	private Transform bone_R3;
	private Transform bone_L5;
	private Transform bone_R5;

	private Transform loc_L3;
	private Transform loc_R3;
	private Transform loc_L2;
	private Transform loc_R2;

	/// <summary>
	/// Smoothed turn strengths from 0 to 1 for each side; while one side rises, the other eases
	/// back to 0.
	/// </summary>
	private float turnCoff_R = 0.0F;
	private float turnCoff_L = 0.0F;

	private int iCurr = 0;

	private float angle = 115.0F;
	private float sideXwave = 3.0F;
	private float lerp = 0.2F;

	private int passLength = 8;

	/// <summary>
	/// Ring buffers holding 10 frames of locator positions; the first index is the slot, the second
	/// is 0 for left and 1 for right.
	/// </summary>
	private Vector3[,] pos_LR3 = new Vector3[10, 10];
	private Vector3[,] pos_LR2 = new Vector3[10, 10];
	
	private Quaternion[,] rot_LR3 = new Quaternion[10, 10];
	private Quaternion[,] rot_LR2 = new Quaternion[10, 10];

	private float time;

	private bool jump = false;

	void Start()
	{		
		moveController = transform.root.GetComponent<MoveController>();
		moveController.boardSnow = this;

		animator = transform.root.GetComponent<Animator_OWN>();

		lt = transform.Find("lt").GetComponent<SkinnedMeshRenderer>();
		rt = transform.Find("rt").GetComponent<SkinnedMeshRenderer>();

		// The 2 and 3 bones and the loc_ markers sit under each 5 bone, so the scale that SetTurns
		// sets on the 5 bone also applies to them.
		bone_L5 = transform.Find("eff/eff_L5");
		bone_L2 = bone_L5.Find("eff_L2");
		bone_L3 = bone_L5.Find("eff_L3");
		loc_L3 = bone_L5.Find("loc_L3");
		loc_L2 = bone_L5.Find("loc_L2");

		bone_R5 = transform.Find("eff/eff_R5");
		bone_R2 = bone_R5.Find("eff_R2");
		bone_R3 = bone_R5.Find("eff_R3");
		loc_R3 = bone_R5.Find("loc_R3");
		loc_R2 = bone_R5.Find("loc_R2");

		enabled = true;
	}

	void Update()
	{
		if(moveController == null) return;

		float texOffs = Time.timeSinceLevelLoad * 5.0F;

		// Scrolls both trails at 5 texture units per second along negative U; reading material
		// gives each renderer its own material instance.
		lt.material.mainTextureOffset = new Vector2(-texOffs, 0);
		rt.material.mainTextureOffset = new Vector2(-texOffs, 0);

		if((moveController.info.flyingState == MoveController.UpDown.Land || moveController.info.flyingState == MoveController.UpDown.Down) && moveController.info.velocity > 5 && !moveController.info.trickOn)
		{
			// Alpha moves 20 percent of the way toward 1 each frame, e.g. 0, 0.2, 0.36, 0.49, so
			// it fades in over several frames rather than at once.
			lt.material.color = new Color(1, 1, 1, Mathf.Lerp(lt.material.color.a, 1, lerp));
			rt.material.color = new Color(1, 1, 1, Mathf.Lerp(rt.material.color.a, 1, lerp));

			PositionForward();
			SetTurns();
		}
		else
		{
			lt.material.color = new Color(1, 1, 1, Mathf.Lerp(lt.material.color.a, 0, lerp));
			rt.material.color = new Color(1, 1, 1, Mathf.Lerp(rt.material.color.a, 0, lerp));

			// The jump reset runs only while the trails are hidden, and only once more than 2
			// seconds have passed since SetJumpTimer.
			if(jump && Time.timeSinceLevelLoad - time > 2.0F)
			{
				SetDefaultDatas();
				jump = false;
			}
		}
		SavePositionData();
	}

	void SavePositionData()
	{
		// Advances the ring slot first, wrapping 9 back to 0, so each call overwrites the oldest
		// of the 10 entries.
		iCurr++;
		if(iCurr > 9) iCurr = 0;

		#region Save Pos Info Array
		// While descending, the recorded heights are pinned to the surfaceY that MoveController
		// reports, so the delayed trail points sit at that height rather than at the board's.
		if(moveController.info.flyingState == MoveController.UpDown.Down)
		{
			pos_LR3[iCurr, 0] = new Vector3(loc_L3.position.x, moveController.info.surfaceY, loc_L3.position.z);
			pos_LR3[iCurr, 1] = new Vector3(loc_R3.position.x, moveController.info.surfaceY, loc_R3.position.z);
			pos_LR2[iCurr, 0] = new Vector3(loc_L2.position.x, moveController.info.surfaceY, loc_L2.position.z);
			pos_LR2[iCurr, 1] = new Vector3(loc_R2.position.x, moveController.info.surfaceY, loc_R2.position.z);
		}
		else
		{
			pos_LR3[iCurr, 0] = loc_L3.position;
			pos_LR3[iCurr, 1] = loc_R3.position;
			pos_LR2[iCurr, 0] = loc_L2.position;
			pos_LR2[iCurr, 1] = loc_R2.position;
		}
		#endregion

		#region Save Rot Info Array
		rot_LR3[iCurr, 0] = loc_L3.rotation;
		rot_LR3[iCurr, 1] = loc_R3.rotation;
		rot_LR2[iCurr, 0] = loc_L2.rotation;
		rot_LR2[iCurr, 1] = loc_R2.rotation;
		#endregion
	}

	void PositionForward()
	{
		// Picks the slot written passLength saves ago, e.g. iCurr 3 with passLength 8 gives -5,
		// then slot 5. passLength must stay within 0..10 to keep the index in range.
		float active = iCurr - passLength;
		if(active < 0) active = 10 + active;
		
		// In idle stance the 3 bones trail behind and the 2 bones follow their locators; otherwise
		// the roles swap.
		if(animator.idleStay)
		{
			bone_L3.position = pos_LR3[(int)active, 0];
			bone_R3.position = pos_LR3[(int)active, 1];

			bone_L2.position = loc_L2.position;
			bone_R2.position = loc_R2.position;

			bone_L3.rotation = rot_LR3[(int)active, 0];
			bone_R3.rotation = rot_LR3[(int)active, 1];
		}
		else
		{
			bone_L2.position = pos_LR2[(int)active, 0];
			bone_R2.position = pos_LR2[(int)active, 1];

			bone_L3.position = loc_L3.position;
			bone_R3.position = loc_R3.position;

			bone_L2.rotation = rot_LR2[(int)active, 0];
			bone_R2.rotation = rot_LR2[(int)active, 1];
		}
	}

	void SetTurns()
	{
		// Turn strength scales with speed and saturates at 20, e.g. velocity 10 and turn -0.5 give
		// |0.5 * -0.5| = 0.25, which then feeds the left coefficient.
		float coff = Mathf.Abs(Mathf.InverseLerp(0, 20, moveController.info.velocity) * moveController.info.turn);
		if(moveController.info.turn > 0)
		{
			turnCoff_R = Mathf.Lerp(turnCoff_R, coff, lerp);
			turnCoff_L = Mathf.Lerp(turnCoff_L, 0, lerp);
		}
		else if(moveController.info.turn < 0)
		{
			turnCoff_L = Mathf.Lerp(turnCoff_L, coff, lerp);
			turnCoff_R = Mathf.Lerp(turnCoff_R, 0, lerp);
		}
		else
		{
			turnCoff_L = Mathf.Lerp(turnCoff_L, 0.0F, lerp);
			turnCoff_R = Mathf.Lerp(turnCoff_R, 0.0F, lerp);
		}

		if(animator.idleStay)
		{
			// At coefficient 1 the trail turns 115 degrees, sits 3 units sideways and its 5 bone
			// reaches full height; at 0 it folds to 0.1 height.
			bone_L3.localRotation = Quaternion.Euler(0, Mathf.LerpAngle(0, angle, turnCoff_R), 0);
			bone_L2.localPosition = new Vector3(Mathf.Lerp(0, -sideXwave, turnCoff_R), 0f, -0.9F);
			bone_L5.localScale = new Vector3(1, Mathf.Lerp(0.1F, 1, turnCoff_R), 1);
			
			bone_R3.localRotation = Quaternion.Euler(0, Mathf.LerpAngle(0, angle, turnCoff_L), 0);
			bone_R2.localPosition = new Vector3(Mathf.Lerp(0, sideXwave, turnCoff_L), 0, 0.9F);
			bone_R5.localScale = new Vector3(1, Mathf.Lerp(0.1F, 1, turnCoff_L), 1);
		}
		else
		{
			// Outside idle stance the bones are mirrored: the R bones follow the right coefficient
			// and rotate by the negative angle.
			bone_R2.localRotation = Quaternion.Euler(0, Mathf.LerpAngle(0, -angle, turnCoff_R), 0);
			bone_R3.localPosition = new Vector3(Mathf.Lerp(0, sideXwave, turnCoff_R), 0, -0.9F);
			bone_R5.localScale = new Vector3(1, Mathf.Lerp(0.1F, 1, turnCoff_R), 1);
			
			bone_L2.localRotation = Quaternion.Euler(0, Mathf.LerpAngle(0, -angle, turnCoff_L), 0);
			bone_L3.localPosition = new Vector3(Mathf.Lerp(0, -sideXwave, turnCoff_L), 0, 0.9F);
			bone_L5.localScale = new Vector3(1, Mathf.Lerp(0.1F, 1, turnCoff_L), 1);
		}
	}

	public void SetDefaultDatas()
	{
		// Restores the rest pose: each spray collapses to 0.1 height and its bones go back onto
		// their locators with no local rotation.
		bone_L5.localScale = new Vector3(1, 0.1F, 1);

		bone_L2.position = loc_L2.position;
		bone_L2.localPosition = loc_L2.localPosition;
		bone_L2.localRotation = Quaternion.identity;

		bone_L3.position = loc_L3.position;
		bone_L3.localPosition = loc_L3.localPosition;
		bone_L3.localRotation = Quaternion.identity;
		
		bone_R5.localScale = new Vector3(1, 0.1F, 1);

		bone_R2.position = loc_R2.position;
		bone_R2.localPosition = loc_R2.localPosition;
		bone_R2.localRotation = Quaternion.identity;
		
		bone_R3.position = loc_R3.position;
		bone_R3.localPosition = loc_R3.localPosition;
		bone_R3.localRotation = Quaternion.identity;
	}

	public void SetJumpTimer()
	{
		time = Time.timeSinceLevelLoad;
		jump = true;
	}

	public void Over()
	{
		SetDefaultDatas();

		lt.enabled = false;
		rt.enabled = false;
	}
}
