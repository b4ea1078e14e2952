/*
 * Drives the character's legacy Animation component. Start_fromMC fetches and configures every
 * clip state once, and afterwards the playAnimations delegate is what gets run to update the pose.
 * In its normal form that delegate reads MoveController.info (flying state, velocity, turn, tilt)
 * and cross-fades a looping stand or jump clip. It then pushes additive clips whose normalizedTime
 * or weight is smoothed toward targets worked out from speed and body angles. Trick and fall
 * methods swap the delegate for a silencing one, start a one-shot clip, and schedule a callback by
 * clip length that restores normal play and eases the IK limbs back.
 */
using UnityEngine;
using System.Collections;

public class Animator_OWN : MonoBehaviour
{
	MoveController moveController;
	/// <summary>
	/// Entry point for the per-update pose. TricON and FallingON point it at a silencing method,
	/// and TricOff and FallingOff put playAnimations_Normal back, so whoever invokes it always gets
	/// the current mode.
	/// </summary>
	public delegate void AnimationStep ();
	public AnimationStep playAnimations;
	
	AnimationState idleR;
	AnimationState idleL;
	AnimationState random_ravnovesie;
	AnimationState cloth_anim_add;
	AnimationState fall;
	AnimationState add_hi_speed_vibrate;
	AnimationState tormoz;
	AnimationState tormoz_L;
	AnimationState falling;
	AnimationState falling_short;
	AnimationState jumpR;
	AnimationState jumpCCW;
	AnimationState jumpCW;
	AnimationState jumpR_spine;
	AnimationState jump_idle2;
	AnimationState jump_idle3;
	AnimationState jump_idle4;
	AnimationState heli_start;
	AnimationState heli_idle;
	AnimationState heli_out;
	AnimationState jump_fun;
	AnimationState jump_turn_back;
	AnimationState jump_turn_back_L;
	AnimationState jump_turn_back_long;
	AnimationState jump_turn_back_small;
	AnimationState jump_turn_back_long_rotate;
	AnimationState jump_turn_back_small_rotate;
	AnimationState flip_turn_forw_R;
	AnimationState flip_turn_forw_L;
	AnimationState flip_turn_forw_R_hand;
	AnimationState flip_turn_forw_R_rotate_Z;
	AnimationState flip_turn_forw_L_hand;
	AnimationState flip_turn_forw_L_rotate_Z;
	AnimationState jump_turn_back_stoika_na_ruke_R;
	AnimationState jump_turn_back_stoika_na_ruke_L;
	AnimationState jump_turn_back_stoika_na_ruke_turn_L;
	AnimationState jump_turn_back_stoika_na_ruke_turn_R;
	AnimationState jump_turn_vertikal_turn_small;
	AnimationState jump_turn_vertikal_turn_long;
	/// <summary>
	/// Name of the jump loop that PlayJumpAnimations cross-fades on each airborne-turn frame;
	/// ChangeJumpAnimation rewrites it.
	/// </summary>
	string jump_name;
	
	/// <summary>
	/// Slots 0 to 5 hold leanF, leanB, leanR, leanL, driveL and driveR. The loop in Start_fromMC
	/// makes all six additive at weight 1, and AddLeanAnimations drives their normalizedTime.
	/// </summary>
	AnimationState[] corrections = new AnimationState[6];
	AnimationState idle_of_speed;
	AnimationState leanB;
	AnimationState leanF;
	AnimationState leanL;
	AnimationState leanR;
	AnimationState driveL;
	AnimationState driveR;
	AnimationState correctB;
	AnimationState correctF;
	
	AnimationState leanCCW;
	AnimationState leanCW;
	
	AnimationState[] L_corrections = new AnimationState[6];
	AnimationState L_idle_of_speed;
	AnimationState L_leanB;
	AnimationState L_leanF;
	AnimationState L_leanL;
	AnimationState L_leanR;
	AnimationState L_driveL;
	AnimationState L_driveR;
	AnimationState L_correctB;
	AnimationState L_correctF;
	
	AnimationState L_leanCCW;
	AnimationState L_leanCW;
	
	AnimationState leanL_sec;
	AnimationState leanR_sec;
	AnimationState L_leanL_sec;
	AnimationState L_leanR_sec;
	AnimationState UP_prew;
	AnimationState UP_final;
	AnimationState down;
	AnimationState down_hard;

	/// <summary>
	/// goofy scales the unprefixed correction and lean clips, and regular scales the L_ ones. The
	/// initial values and both stance coroutines keep the two summing to 1, so a stance switch
	/// fades one set out while the other fades in.
	/// </summary>
	float goofy = 1.0f;
	float regular = 0;
	/// <summary>
	/// Fraction of the gap to the target that the smoothed updates close per call. At 0.3, a value
	/// starting at 0 and chasing a steady target of 1 reaches about 0.97 after ten calls (1 -
	/// 0.7^10).
	/// </summary>
	float indexLean = 0.3f;
	/// <summary>
	/// Holds the last roll from ChangeJumpAnimation and is read only there.
	/// </summary>
	float choisenIndex = 0;
	
	/// <summary>
	/// When true, the unsuffixed or _R clips are used (idle_R, tormoz, the trick clips); when
	/// false, their _L counterparts are used. It also decides whether PlayStayAnimations mirrors
	/// the roll angle.
	/// </summary>
	[HideInInspector] public bool idleStay = true;
	/// <summary>
	/// Set on every stand frame and cleared on every jump frame. It is therefore true only on the
	/// first jump frame after standing, when PlayJumpAnimations rerolls the jump clip.
	/// </summary>
	bool firstFrame_smallJump = false;
	/// <summary>
	/// Level time at which the current air turn began, or 0 when no turn is being timed.
	/// </summary>
	[HideInInspector] public float timeTurn;
	public bool isTrick;
	/// <summary>
	/// Set by TricON; TricOff checks it to decide whether to play the landing additive.
	/// </summary>
	bool isDownPlay;
	
	/// <summary>
	/// Fetched from the ikLeft and ikRight children. Their transition is dropped to 0 during tricks
	/// and falls and eased back to 1 by IKreturn.
	/// </summary>
	ownIkLimb IKleft;
	ownIkLimb IKright;
	
	/// <summary>
	/// Must run before the delegate or any Play method is used, because every AnimationState field
	/// is fetched here by clip name. A clip name that is not on the component gives a null state,
	/// and later member access on it throws.
	/// </summary>
	public void Start_fromMC ( )
	{
		// The normal mode is installed first, so the delegate is set as soon as this method
		// starts.
		playAnimations = new AnimationStep(playAnimations_Normal);

		moveController = GetComponent<MoveController> ();
		IKleft = transform.Find ("ikLeft").GetComponent<ownIkLimb> ();
		IKright = transform.Find ("ikRight").GetComponent<ownIkLimb> ();

		animation ["heli_idle"].enabled = false;
		animation ["heli_jump"].enabled = false;
		
		idleR = animation ["idle_R"];
		idleR.wrapMode = WrapMode.Loop;
		
		idleL = animation ["idle_L"];
		idleL.wrapMode = WrapMode.Loop;
		
		jumpR = animation ["jump_idle_R"];
		jumpR.wrapMode = WrapMode.Loop;
		
		tormoz = animation ["tormoz"];
		tormoz.wrapMode = WrapMode.Loop;
		
		tormoz_L = animation ["tormoz_L"];
		tormoz_L.wrapMode = WrapMode.Loop;
		
		falling = animation ["falling"];
		falling.wrapMode = WrapMode.Once;
		falling.layer = 7;
		
		falling_short = animation ["falling_short"];
		falling_short.wrapMode = WrapMode.Once;
		falling_short.layer = 7;
		
		// Additive ClampForever states that are enabled at weight 0 add nothing until their weight
		// is raised. ClampForever holds the last frame instead of wrapping, so a state can be
		// parked at any pose.
		jumpCCW = animation ["jump_idle_R_CCW"];
		jumpCCW.layer = 3;
		jumpCCW.blendMode = AnimationBlendMode.Additive;
		jumpCCW.wrapMode = WrapMode.ClampForever;
		jumpCCW.weight = 0;
		jumpCCW.enabled = true;
		
		jumpCW = animation ["jump_idle_R_CW"];
		jumpCW.layer = 3;
		jumpCW.blendMode = AnimationBlendMode.Additive;
		jumpCW.wrapMode = WrapMode.ClampForever;
		jumpCW.weight = 0;
		jumpCW.enabled = true;
		
		jumpR_spine = animation ["jump_spine_idle_R"];
		jumpR_spine.wrapMode = WrapMode.Loop;
		
		jump_idle2 = animation ["jump_idle2"];
		jump_idle2.wrapMode = WrapMode.Loop;
		
		jump_idle3 = animation ["jump_idle3"];
		jump_idle3.wrapMode = WrapMode.Loop;
		
		jump_idle4 = animation ["jump_idle4"];
		jump_idle4.wrapMode = WrapMode.Loop;
		
		// Layer 2 holds the idle noise, cloth and high-speed shake additives, which
		// playAnimations_Normal and AddSpeedIdle fade by weight.
		random_ravnovesie = animation ["add_random_ravnovesie"];
		random_ravnovesie.layer = 2;
		random_ravnovesie.blendMode = AnimationBlendMode.Additive;
		random_ravnovesie.wrapMode = WrapMode.Loop;
		random_ravnovesie.weight = 0;
		random_ravnovesie.enabled = true;
		
		cloth_anim_add = animation ["cloth_anim_add"];
		cloth_anim_add.layer = 2;
		cloth_anim_add.blendMode = AnimationBlendMode.Additive;
		cloth_anim_add.wrapMode = WrapMode.Loop;
		cloth_anim_add.weight = 0;
		cloth_anim_add.enabled = true;
		
		add_hi_speed_vibrate = animation ["add_hi_speed_vibrate"];
		add_hi_speed_vibrate.layer = 2;
		add_hi_speed_vibrate.blendMode = AnimationBlendMode.Additive;
		add_hi_speed_vibrate.wrapMode = WrapMode.Loop;
		add_hi_speed_vibrate.weight = 0;
		add_hi_speed_vibrate.enabled = true;
		
		// The weight stays at 1. AddFallAnimation sets how much of the pose shows by scrubbing
		// normalizedTime, which the code rewrites every stand frame, so it acts as a pose slider
		// rather than playback time.
		fall = animation ["add_fall_R"];
		fall.layer = 4;
		fall.blendMode = AnimationBlendMode.Additive;
		fall.wrapMode = WrapMode.ClampForever;
		fall.weight = 1;
		fall.normalizedTime = 0;
		fall.enabled = true;
		
		// Same slider pattern as the fall pose on layer 1; AddSpeedIdle scrubs this state and its
		// L_ twin by speed.
		idle_of_speed = animation ["add_idle_of_speed"];
		idle_of_speed.layer = 1;
		idle_of_speed.blendMode = AnimationBlendMode.Additive;
		idle_of_speed.wrapMode = WrapMode.ClampForever;
		idle_of_speed.weight = 1;
		idle_of_speed.enabled = true;
		
		leanF = animation ["add_cor_lean_F"];
		corrections [0] = leanF;
		
		leanB = animation ["add_cor_lean_B"];
		corrections [1] = leanB;
		
		leanR = animation ["add_cor_lean_R"];
		corrections [2] = leanR;
		
		leanL = animation ["add_cor_lean_L"];
		corrections [3] = leanL;
		
		driveL = animation ["add_cor_drive_L"];
		corrections [4] = driveL;
		
		driveR = animation ["add_cor_drive_R"];
		corrections [5] = driveR;
		
		leanCCW = animation ["add_cor_lean_CCW"];
		leanCCW.layer = 3;
		leanCCW.blendMode = AnimationBlendMode.Additive;
		leanCCW.wrapMode = WrapMode.ClampForever;
		leanCCW.weight = 0;
		leanCCW.enabled = true;
		
		leanCW = animation ["add_cor_lean_CW"];
		leanCW.layer = 3;
		leanCW.blendMode = AnimationBlendMode.Additive;
		leanCW.wrapMode = WrapMode.ClampForever;
		leanCW.weight = 0;
		leanCW.enabled = true;
		
		// Runs after the array is filled. These six are scrubbed by normalizedTime at full weight,
		// unlike the layer-3 turn leans, which are faded by weight.
		foreach(AnimationState anim in corrections)
		{
			anim.layer = 2;
			anim.blendMode = AnimationBlendMode.Additive;
			anim.wrapMode = WrapMode.ClampForever;
			anim.weight = 1;
			anim.enabled = true;
		}
		
		//L==========================
		L_idle_of_speed = animation ["L_add_idle_of_speed"];
		L_idle_of_speed.layer = 1;
		L_idle_of_speed.blendMode = AnimationBlendMode.Additive;
		L_idle_of_speed.wrapMode = WrapMode.ClampForever;
		L_idle_of_speed.weight = 1;
		L_idle_of_speed.enabled = true;
		
		L_leanF = animation ["L_add_cor_lean_F"];
		L_corrections [0] = L_leanF;
		
		L_leanB = animation ["L_add_cor_lean_B"];
		L_corrections [1] = L_leanB;
		
		L_leanR = animation ["L_add_cor_lean_R"];
		L_corrections [2] = L_leanR;
		
		L_leanL = animation ["L_add_cor_lean_L"];
		L_corrections [3] = L_leanL;
		
		L_driveL = animation ["L_add_cor_drive_L"];
		L_corrections [4] = L_driveL;
		
		L_driveR = animation ["L_add_cor_drive_R"];
		L_corrections [5] = L_driveR;
		
		L_leanCCW = animation ["L_add_cor_lean_CCW"];
		L_leanCCW.layer = 3;
		L_leanCCW.blendMode = AnimationBlendMode.Additive;
		L_leanCCW.wrapMode = WrapMode.ClampForever;
		L_leanCCW.weight = 0;
		L_leanCCW.enabled = true;
		
		L_leanCW = animation ["L_add_cor_lean_CW"];
		L_leanCW.layer = 3;
		L_leanCW.blendMode = AnimationBlendMode.Additive;
		L_leanCW.wrapMode = WrapMode.ClampForever;
		L_leanCW.weight = 0;
		L_leanCW.enabled = true;
		
		foreach(AnimationState anim in L_corrections)
		{
			anim.layer = 2;
			anim.blendMode = AnimationBlendMode.Additive;
			anim.wrapMode = WrapMode.ClampForever;
			anim.weight = 1;
			anim.enabled = true;
		}
		//===================
		
		down = animation ["add_down_R"];
		down.layer = 5;
		down.blendMode = AnimationBlendMode.Additive;
		down.wrapMode = WrapMode.Once;
		down.weight = 0;
		down.enabled = false;
		
		// Weight starts at 0; AddJumpUPAnimation fades it in while the controller's jump_prew flag
		// is set.
		UP_prew = animation ["jump_UP_idle_prew_R"];
		UP_prew.layer = 3;
		UP_prew.blendMode = AnimationBlendMode.Additive;
		UP_prew.wrapMode = WrapMode.ClampForever;
		UP_prew.weight = 0;
		UP_prew.enabled = true;
		
		// Only its layer is set. PlayJumpUPAnimation plays it, and the stance coroutines swap it
		// between the _R and _L clips.
		UP_final = animation ["jump_UP_idle_final_R"];
		UP_final.layer = 7;
		
		down_hard = animation ["add_down_hard"];
		down_hard.layer = 5;
		down_hard.blendMode = AnimationBlendMode.Additive;
		down_hard.wrapMode = WrapMode.Once;
		down_hard.weight = 0;
		down_hard.enabled = false;
		
		// These four are second states of the side-lean clips of the layer-2 corrections, set to
		// layer 4 at weight 0, so the corrections keep their own. AddLeanForDot drives their
		// normalizedTime.
		animation.AddClip (animation ["add_cor_lean_L"].clip, "add_cor_lean_L_sec");
		animation.AddClip (animation ["add_cor_lean_R"].clip, "add_cor_lean_R_sec");
		animation.AddClip (animation ["L_add_cor_lean_L"].clip, "L_add_cor_lean_L_sec");
		animation.AddClip (animation ["L_add_cor_lean_R"].clip, "L_add_cor_lean_R_sec");
		leanL_sec = animation ["add_cor_lean_L_sec"];
		leanL_sec.layer = 4;
		leanL_sec.blendMode = AnimationBlendMode.Additive;
		leanL_sec.wrapMode = WrapMode.ClampForever;
		leanL_sec.weight = 0;
		leanL_sec.enabled = true;
		
		leanR_sec = animation ["add_cor_lean_R_sec"];
		leanR_sec.layer = 4;
		leanR_sec.blendMode = AnimationBlendMode.Additive;
		leanR_sec.wrapMode = WrapMode.ClampForever;
		leanR_sec.weight = 0;
		leanR_sec.enabled = true;
		
		L_leanL_sec = animation ["L_add_cor_lean_L_sec"];
		L_leanL_sec.layer = 4;
		L_leanL_sec.blendMode = AnimationBlendMode.Additive;
		L_leanL_sec.wrapMode = WrapMode.ClampForever;
		L_leanL_sec.weight = 0;
		L_leanL_sec.enabled = true;
		
		L_leanR_sec = animation ["L_add_cor_lean_R_sec"];
		L_leanR_sec.layer = 4;
		L_leanR_sec.blendMode = AnimationBlendMode.Additive;
		L_leanR_sec.wrapMode = WrapMode.ClampForever;
		L_leanR_sec.weight = 0;
		L_leanR_sec.enabled = true;

		// The trick clips sit on layer 6 in Blend mode and start disabled. A CrossFade from one of
		// the Play methods brings them in over the lower layers.
		jump_fun = animation ["jump_fun2"];
		jump_fun.layer = 6;
		jump_fun.blendMode = AnimationBlendMode.Blend;
		jump_fun.wrapMode = WrapMode.Once;
		jump_fun.weight = 0;
		jump_fun.enabled = false;

		jump_turn_back = animation ["jump_turn_back"];
		jump_turn_back.layer = 6;
		jump_turn_back.blendMode = AnimationBlendMode.Blend;
		jump_turn_back.wrapMode = WrapMode.Once;
		jump_turn_back.weight = 0;
		jump_turn_back.enabled = false;
		
		jump_turn_back_L = animation ["jump_turn_back_L"];
		jump_turn_back_L.layer = 6;
		jump_turn_back_L.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_L.wrapMode = WrapMode.Once;
		jump_turn_back_L.weight = 0;
		jump_turn_back_L.enabled = false;
		
		jump_turn_back_long = animation ["jump_turn_back_long"];
		jump_turn_back_long.layer = 6;
		jump_turn_back_long.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_long.wrapMode = WrapMode.Once;
		jump_turn_back_long.weight = 0;
		jump_turn_back_long.enabled = false;
		
		jump_turn_back_small = animation ["jump_turn_back_small"];
		jump_turn_back_small.layer = 6;
		jump_turn_back_small.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_small.wrapMode = WrapMode.Once;
		jump_turn_back_small.weight = 0;
		jump_turn_back_small.enabled = false;
		
		jump_turn_back_small_rotate = animation ["jump_turn_back_small_rotate"];
		jump_turn_back_small_rotate.layer = 6;
		jump_turn_back_small_rotate.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_small_rotate.wrapMode = WrapMode.Once;
		jump_turn_back_small_rotate.weight = 0;
		jump_turn_back_small_rotate.enabled = false;
		
		jump_turn_back_long_rotate = animation ["jump_turn_back_long_rotate"];
		jump_turn_back_long_rotate.layer = 6;
		jump_turn_back_long_rotate.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_long_rotate.wrapMode = WrapMode.Once;
		jump_turn_back_long_rotate.weight = 0;
		jump_turn_back_long_rotate.enabled = false;

		flip_turn_forw_R = animation ["flip_turn_forw_R"];
		flip_turn_forw_R.layer = 6;
		flip_turn_forw_R.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_R.wrapMode = WrapMode.Once;
		flip_turn_forw_R.weight = 0;
		flip_turn_forw_R.enabled = false;

		flip_turn_forw_L = animation ["flip_turn_forw_L"];
		flip_turn_forw_L.layer = 6;
		flip_turn_forw_L.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_L.wrapMode = WrapMode.Once;
		flip_turn_forw_L.weight = 0;
		flip_turn_forw_L.enabled = false;

		flip_turn_forw_R_hand = animation ["flip_turn_forw_R_hand"];
		flip_turn_forw_R_hand.layer = 6;
		flip_turn_forw_R_hand.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_R_hand.wrapMode = WrapMode.Once;
		flip_turn_forw_R_hand.weight = 0;
		flip_turn_forw_R_hand.speed = 0.9f;
		flip_turn_forw_R_hand.enabled = false;
		
		flip_turn_forw_R_rotate_Z = animation ["flip_turn_forw_R_rotate_Z"];
		flip_turn_forw_R_rotate_Z.layer = 6;
		flip_turn_forw_R_rotate_Z.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_R_rotate_Z.wrapMode = WrapMode.Once;
		flip_turn_forw_R_rotate_Z.weight = 0;
		flip_turn_forw_R_rotate_Z.speed = 0.9f;
		flip_turn_forw_R_rotate_Z.enabled = false;
		
		flip_turn_forw_L_hand = animation ["flip_turn_forw_L_hand"];
		flip_turn_forw_L_hand.layer = 6;
		flip_turn_forw_L_hand.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_L_hand.wrapMode = WrapMode.Once;
		flip_turn_forw_L_hand.weight = 0;
		flip_turn_forw_L_hand.speed = 0.9f;
		flip_turn_forw_L_hand.enabled = false;

		flip_turn_forw_L_rotate_Z = animation ["flip_turn_forw_L_rotate_Z"];
		flip_turn_forw_L_rotate_Z.layer = 6;
		flip_turn_forw_L_rotate_Z.blendMode = AnimationBlendMode.Blend;
		flip_turn_forw_L_rotate_Z.wrapMode = WrapMode.Once;
		flip_turn_forw_L_rotate_Z.weight = 0;
		flip_turn_forw_L_rotate_Z.speed = 0.9f;
		flip_turn_forw_L_rotate_Z.enabled = false;

		jump_turn_back_stoika_na_ruke_R = animation ["jump_turn_back_stoika_na_ruke_R"];
		jump_turn_back_stoika_na_ruke_R.layer = 6;
		jump_turn_back_stoika_na_ruke_R.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_stoika_na_ruke_R.wrapMode = WrapMode.Once;
		jump_turn_back_stoika_na_ruke_R.weight = 0;
		jump_turn_back_stoika_na_ruke_R.speed = 0.9f;
		jump_turn_back_stoika_na_ruke_R.enabled = false;

		jump_turn_back_stoika_na_ruke_L = animation ["jump_turn_back_stoika_na_ruke_L"];
		jump_turn_back_stoika_na_ruke_L.layer = 6;
		jump_turn_back_stoika_na_ruke_L.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_stoika_na_ruke_L.wrapMode = WrapMode.Once;
		jump_turn_back_stoika_na_ruke_L.weight = 0;
		jump_turn_back_stoika_na_ruke_L.speed = 0.9f;
		jump_turn_back_stoika_na_ruke_L.enabled = false;

		jump_turn_back_stoika_na_ruke_turn_R = animation ["jump_turn_back_stoika_na_ruke_turn_R"];
		jump_turn_back_stoika_na_ruke_turn_R.layer = 6;
		jump_turn_back_stoika_na_ruke_turn_R.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_stoika_na_ruke_turn_R.wrapMode = WrapMode.Once;
		jump_turn_back_stoika_na_ruke_turn_R.weight = 0;
		jump_turn_back_stoika_na_ruke_turn_R.speed = 0.9f;
		jump_turn_back_stoika_na_ruke_turn_R.enabled = false;

		jump_turn_back_stoika_na_ruke_turn_L = animation ["jump_turn_back_stoika_na_ruke_turn_L"];
		jump_turn_back_stoika_na_ruke_turn_L.layer = 6;
		jump_turn_back_stoika_na_ruke_turn_L.blendMode = AnimationBlendMode.Blend;
		jump_turn_back_stoika_na_ruke_turn_L.wrapMode = WrapMode.Once;
		jump_turn_back_stoika_na_ruke_turn_L.weight = 0;
		jump_turn_back_stoika_na_ruke_turn_L.speed = 0.9f;
		jump_turn_back_stoika_na_ruke_turn_L.enabled = false;

		jump_turn_vertikal_turn_small = animation ["jump_turn_vertikal_turn_small"];
		jump_turn_vertikal_turn_small.layer = 6;
		jump_turn_vertikal_turn_small.blendMode = AnimationBlendMode.Blend;
		jump_turn_vertikal_turn_small.wrapMode = WrapMode.Once;
		jump_turn_vertikal_turn_small.weight = 0;
		jump_turn_vertikal_turn_small.enabled = false;

		jump_turn_vertikal_turn_long = animation ["jump_turn_vertikal_turn_long"];
		jump_turn_vertikal_turn_long.layer = 6;
		jump_turn_vertikal_turn_long.blendMode = AnimationBlendMode.Blend;
		jump_turn_vertikal_turn_long.wrapMode = WrapMode.Once;
		jump_turn_vertikal_turn_long.weight = 0;
		jump_turn_vertikal_turn_long.enabled = false;

		// Gives the jump cross-fade a valid name before any reroll has happened, for example when
		// the first jump frame comes without a preceding stand frame.
		jump_name = jumpR.name;

	}
	
	public void playAnimations_Normal ()
	{
		// Jump clips are used only when the state is Up or Down, more than 0.5 s have passed since
		// flyTime, and |turn| is above 0.1. Every other case takes the stand path, including the
		// first half second of a flight. For example, 0.3 s after takeoff with turn 0.8, the
		// character still stands.
		if(moveController.info.flyingState == MoveController.UpDown.Up ||
		   moveController.info.flyingState == MoveController.UpDown.Down)
		{
			
			if(Time.timeSinceLevelLoad - moveController.info.flyTime > 0.5f)
			{
				if(Mathf.Abs(moveController.info.turn) > 0.1f)
				{
					PlayJumpAnimations ();
				}
				else 
				{
					PlayStayAnimations();
				}
			}
			else
			{
				PlayStayAnimations();
			}
		}
		else
		{
			PlayStayAnimations();
		}
		
		// Cloth motion ramps from 0 at speed 5 to full at speed 20 (12.5 gives 0.5), and this
		// applies in the air as well.
		cloth_anim_add.weight =  Mathf. InverseLerp (5, 20, moveController.info.velocity);
		if(moveController.info.onSurface)
		{
			// On the ground, the shake ramps over speeds 15 to 40. In the air, it loses 30% of its
			// weight per call instead of snapping off.
			add_hi_speed_vibrate.weight = Mathf. InverseLerp (15, 40, moveController.info.velocity);
		}
		else
		{
			add_hi_speed_vibrate.weight = Mathf.Lerp(add_hi_speed_vibrate.weight, 0, 0.3f);
		}
	}

	/// <summary>
	/// Installed as the delegate during a trick, so it runs on every update and keeps the stand and
	/// jump layers disabled while the layer-6 clip plays.
	/// </summary>
	public void stopAllAnimations_tricks()
	{
		isTrick = true;
		PlayZeroStayAnimations();
		PlayZeroJumpAnimations();
		cloth_anim_add.enabled = false;
		add_hi_speed_vibrate.enabled = false;
	}
	
	/// <summary>
	/// Same silencing as the trick version, but isTrick is left as it is.
	/// </summary>
	public void stopAllAnimations_falling()
	{
		PlayZeroStayAnimations();
		PlayZeroJumpAnimations();
		cloth_anim_add.enabled = false;
		add_hi_speed_vibrate.enabled = false;
	}

	/// <summary>
	/// Runs from InvokeRepeating every 0.01 s after TricOff or FallingOff. Each call closes 10% of
	/// the gap to 1, so starting from 0 it takes 34 calls (0.9^34 ≈ 0.028) before the left limb
	/// passes 0.97 and the repeat cancels itself. Both limbs move in step, so testing only the left
	/// one is enough.
	/// </summary>
	void IKreturn()
	{
		IKleft.transition = Mathf.Lerp (IKleft.transition, 1, 0.1f);
		IKright.transition = Mathf.Lerp (IKright.transition, 1, 0.1f);
		if (IKleft.transition > 0.97f)
			CancelInvoke ("IKreturn");
	}
	//=====================================STAND ANIMATION=========================
	void PlayStayAnimations ()
	{
		// The turn additives belong to the jump path, so they are switched off before the stand
		// pose is built.
		PlayZeroJumpAnimations ();
		// angleZ stays 0 while braking, so the side leans get no roll input then.
		float angleZ = 0;
		
		if (moveController.info.breakOn) {
			if (idleStay) {
				animation.CrossFade (tormoz.name, 0.17f);
			} else {
				animation.CrossFade (tormoz_L.name, 0.17f);
			}
		} else {
			
			if (idleStay) {
				animation.CrossFade (idleR.name, 0.7f);
				// Idle playback speed follows velocity clamped to 5 to 15. Speed 3 plays at 1/3,
				// speed 10 at 2/3, and any speed from 15 up at 1.
				idleR.speed = Mathf.Clamp (moveController.info.velocity, 5, 15) / 15f;
				angleZ = transform.eulerAngles.z;
				
			} else {
				animation.CrossFade (idleL.name, 0.7f);
				idleL.speed = Mathf.Clamp (moveController.info.velocity, 5, 15) / 15f;
				// The left stance mirrors roll, so the same 0-60 and 300-360 ranges in
				// AddLeanAnimations work for both stances; a roll of 20 becomes 340.
				angleZ = 360 - transform.eulerAngles.z;
			}
		}
		
		float angleX = transform.eulerAngles.x;
		
		// Order matters: AddFallAnimation reads idle_of_speed.normalizedTime before AddSpeedIdle
		// updates it, so the fall pose uses the value from the previous call.
		AddJumpUPAnimation ();
		AddLeanAnimations (angleX, angleZ);
		AddCCW_CWAnimations ();
		AddFallAnimation ();
		AddSpeedIdle ();
		AddLeanForDot ();
		
		firstFrame_smallJump = true;
		
		// Ends a timed air turn by adding the time since PlayJumpAnimations stamped timeTurn to
		// the best record's total. For example, a stamp at 12.0 and a landing at 13.5 adds 1.5.
		if (timeTurn > 0) {
			float lastTime = Time.timeSinceLevelLoad - timeTurn;
			CursorController.cursorController.best.timeTurn += lastTime;
			timeTurn = 0;
		}
	}
	
	/// <summary>
	/// Disables, rather than zeroes, every stand-path additive. The Add methods re-enable them on
	/// the next stand frame.
	/// </summary>
	void PlayZeroStayAnimations ()
	{
		UP_prew.enabled = false;
		
		idle_of_speed.enabled = false;
		L_idle_of_speed.enabled = false;
		
		random_ravnovesie.enabled = false;
		
		foreach (AnimationState anim in corrections) {
			anim.enabled = false;
		}
		foreach (AnimationState anim in L_corrections) {
			anim.enabled = false;
		}
		
		leanCCW.enabled = false;
		leanCW.enabled = false;
		
		L_leanCCW.enabled = false;
		L_leanCW.enabled = false;
		
		fall.enabled = false;
		
		leanL_sec.enabled = false;
		L_leanL_sec.enabled = false;
		
		leanR_sec.enabled = false;
		L_leanR_sec.enabled = false;
	}
	
	//=====================================STAND ANIMATION=========================
	//=====================================JUMP ANIMATION==========================
	void PlayJumpAnimations ()
	{
		// On the first airborne-turn frame, the jump clip is rerolled from the current button
		// state: Pushed picks from the swipe set, and anything else picks from the idle set.
		if (firstFrame_smallJump) {
			if (CursorController.cursorController.jumpJoy == CursorController.JumpJoy.Pushed) {
				ChangeJumpAnimation (true);
			} else {
				ChangeJumpAnimation (false);
			}
		}
		
		// Down and Up edges reroll on any frame, so a press during the turn switches to a swipe
		// clip and a release switches to an idle one. On a first frame with Down, both rolls run
		// and the second one wins.
		if (CursorController.cursorController.jumpJoy == CursorController.JumpJoy.Down) {
			ChangeJumpAnimation (true);
		} else if (CursorController.cursorController.jumpJoy == CursorController.JumpJoy.Up) {
			ChangeJumpAnimation (false);
		}
		
		// Cross-fading the same name every frame keeps the jump loop as the target, and the stand
		// additives are then disabled for as long as the character is in the air.
		animation.CrossFade (jump_name, 0.6f);
		PlayZeroStayAnimations ();
		
		// Stamps only the first jump frame of a turn; PlayStayAnimations clears the stamp on
		// landing.
		if (timeTurn == 0)
			timeTurn = Time.timeSinceLevelLoad;
		
		firstFrame_smallJump = false;
	}
	
	void PlayZeroJumpAnimations ()
	{
		jumpCCW.enabled = false;
		jumpCW.enabled = false;
	}
	//=====================================JUMP ANIMATION==========================
	
	void AddJumpUPAnimation ()
	{
		// While jump_prew is set, the weight closes 20% of its gap to 1 per call. Otherwise it
		// closes 20% toward 0 and snaps to 0 once it drops below 0.07, so it actually reaches
		// zero.
		UP_prew.enabled = true;
		if (moveController.jump_prew) {
			UP_prew.weight = Mathf. Lerp (UP_prew.weight, 1, 0.2f);
		} else {
			if (UP_prew.weight < 0.07f)
				UP_prew.weight = 0;
			else
				UP_prew.weight = Mathf. Lerp (UP_prew.weight, 0, 0.2f);
		}
	}
	
	void AddSpeedIdle ()
	{
		idle_of_speed.enabled = true;
		L_idle_of_speed.enabled = true;
		if (idleStay) {
			// The active stance scrubs toward speed over the 0-35 range (17.5 gives 0.5), while
			// the inactive stance's copy eases back to 0 at the same rate.
			idle_of_speed.normalizedTime = Mathf. Lerp (idle_of_speed.normalizedTime, Mathf.InverseLerp (0, 35, moveController.info.velocity), indexLean);
			L_idle_of_speed.normalizedTime = Mathf. Lerp (L_idle_of_speed.normalizedTime, 0, indexLean);
		} else {
			L_idle_of_speed.normalizedTime = Mathf. Lerp (L_idle_of_speed.normalizedTime, Mathf.InverseLerp (0, 35, moveController.info.velocity), indexLean);
			idle_of_speed.normalizedTime = Mathf.Lerp (idle_of_speed.normalizedTime, 0, indexLean);
		}
		
		random_ravnovesie.enabled = true;
		// The balance sway fades in by 10% of its gap per call only when the flying state is
		// neither Up nor Down and speed is below 15; otherwise it fades out at the same rate.
		if (moveController.info.flyingState != MoveController.UpDown.Up
		    && moveController.info.flyingState != MoveController.UpDown.Down
		    && moveController.info.velocity < 15) {
			random_ravnovesie.weight = Mathf. Lerp (random_ravnovesie.weight, 1, 0.1f);
		} else {
			random_ravnovesie.weight = Mathf.Lerp (random_ravnovesie.weight, 0, 0.1f);
		}
	}

	/// <summary>
	/// The duplicated side leans apply only while info.dot is strictly between -0.5 and 0.5.
	/// Outside that band, all four decay toward 0 by indexLean per call.
	/// </summary>
	void AddLeanForDot ()
	{
		leanL_sec.enabled = true;
		leanR_sec.enabled = true;
		
		L_leanL_sec.enabled = true;
		L_leanR_sec.enabled = true;
		
		if (moveController.info.dot < 0.5f && moveController.info.dot > -0.5f) {
			// The move direction crossed with the actual velocity, measured along the body's up
			// axis, shows which side the velocity is turned toward. A positive value selects the L
			// pair.
			float dir = Vector3.Dot (Vector3.Cross (moveController.moveDirection.normalized, rigidbody.velocity.normalized), transform.up);
			if (dir > 0) {
				// Set directly from speed over 0 to 20 with no smoothing; speed 10 gives 0.5 times
				// the stance factor. The opposite pair is not written this frame and keeps its
				// value.
				leanL_sec.normalizedTime = Mathf. InverseLerp (0, 20, moveController.info.velocity) * goofy;
				L_leanL_sec.normalizedTime = Mathf. InverseLerp (0, 20, moveController.info.velocity) * regular;
			} else {
				leanR_sec.normalizedTime = Mathf. InverseLerp (0, 20, moveController.info.velocity) * goofy;
				L_leanR_sec.normalizedTime = Mathf. InverseLerp (0, 20, moveController.info.velocity) * regular;
			}
		} else {
			leanL_sec.normalizedTime = Mathf.Lerp (leanL_sec.normalizedTime, 0, indexLean);
			L_leanL_sec.normalizedTime = Mathf. Lerp (L_leanL_sec.normalizedTime, 0, indexLean);
			leanR_sec.normalizedTime = Mathf.Lerp (leanR_sec.normalizedTime, 0, indexLean);
			L_leanR_sec.normalizedTime = Mathf. Lerp (L_leanR_sec.normalizedTime, 0, indexLean);
		}
	}
	
	/// <summary>
	/// First resets every correction to time 0, then sets the fore/aft pair from angleX and either
	/// the left or the right pair from angleZ. Corrections not written this frame stay at 0.
	/// </summary>
	void AddLeanAnimations (float angleX, float angleZ)
	{
		// Resetting here means the Lerp calls below always start from 0, so each correction ends
		// up at indexLean times its target, then scaled by the stance factor.
		foreach (AnimationState anim in corrections) {
			anim.enabled = true;
			anim.normalizedTime = 0;
		}
		
		foreach (AnimationState anim in L_corrections) {
			anim.enabled = true;
			anim.normalizedTime = 0;
		}
		
		// The neutral pitch blends from 0 at speed 5 to averageX at speed 20, and the lean range
		// is ±60 degrees around it. For example, with a neutral pitch of 0 and angleX 30, leanB
		// targets 0.5.
		float averageX = Mathf.Lerp (0, moveController.info.averageX, Mathf.InverseLerp (5, 20, moveController.info.velocity));
		// Get180Angle puts the bounds in the same signed form as angleX; averageX 10 gives a
		// maximum of 70 and a minimum of -50.
		float z_range_max = Get180Angle (averageX + 60);
		float z_range_min = Get180Angle (averageX - 60);
		
		leanB.normalizedTime = Mathf.Lerp (leanB.normalizedTime, Mathf. InverseLerp (averageX, z_range_max, Mathf.Clamp (Get180Angle (angleX), averageX, z_range_max)), indexLean) * goofy;
		// Forward lean uses the band below the neutral pitch. With averageX 10 and angleX 340 (-20
		// after Get180Angle), clamping to [-50, 10] keeps -20, and InverseLerp(10, -50, -20) gives
		// a target of 0.5. Starting from the reset 0, the Lerp yields 0.15, which goofy then
		// scales.
		leanF.normalizedTime = Mathf.Lerp (leanF.normalizedTime, Mathf. InverseLerp (averageX, z_range_min, Mathf.Clamp (Get180Angle (angleX), z_range_min, averageX)), indexLean) * goofy;

		L_leanB.normalizedTime = Mathf.Lerp (L_leanB.normalizedTime, Mathf. InverseLerp (averageX, z_range_max, Mathf.Clamp (Get180Angle (angleX), averageX, z_range_max)), indexLean) * regular;
		L_leanF.normalizedTime = Mathf.Lerp (L_leanF.normalizedTime, Mathf. InverseLerp (averageX, z_range_min, Mathf.Clamp (Get180Angle (angleX), z_range_min, averageX)), indexLean) * regular;

		// A roll below 180 is read over 0 to 60; a roll of 180 or more is read over 300 to 360,
		// counting down from 360. Only that side's pair is written, and the other side stays at
		// the 0 set above.
		if (angleZ < 180) {
			// Drive takes the roll share times a speed factor over 5 to 20, and lean gets what
			// drive leaves. At angleZ 30 and speed 20, the roll share is 0.5, driveL becomes 0.15
			// and leanL becomes 0.3 × (0.5 - 0.15) = 0.105. At speed 5, driveL is 0 and leanL is
			// 0.15.
			driveL.normalizedTime = Mathf. Lerp (driveL.normalizedTime, Mathf. InverseLerp (0, 360 - 300, Mathf.Clamp (angleZ, 0, 360 - 300)) * Mathf. InverseLerp (5, 20, moveController.info.velocity), indexLean) * goofy;
			leanL.normalizedTime = Mathf. Lerp (leanL.normalizedTime, Mathf.Clamp01 (Mathf. InverseLerp (0, 360 - 300, Mathf.Clamp (angleZ, 0, 360 - 300)) - driveL.normalizedTime), indexLean) * goofy;
			
			L_driveL.normalizedTime = Mathf. Lerp (L_driveL.normalizedTime, Mathf. InverseLerp (0, 360 - 300, Mathf.Clamp (angleZ, 0, 360 - 300)) * Mathf. InverseLerp (5, 20, moveController.info.velocity), indexLean) * regular;
			L_leanL.normalizedTime = Mathf. Lerp (L_leanL.normalizedTime, Mathf.Clamp01 (Mathf. InverseLerp (0, 360 - 300, Mathf.Clamp (angleZ, 0, 360 - 300)) - L_driveL.normalizedTime), indexLean) * regular;
		} else {
			driveR.normalizedTime = Mathf.Lerp (driveR.normalizedTime, Mathf. InverseLerp (360, 300, Mathf.Clamp (angleZ, 300, 360)) * Mathf. InverseLerp (5, 20, moveController.info.velocity), indexLean) * goofy;
			leanR.normalizedTime = Mathf.Lerp (leanR.normalizedTime, Mathf.Clamp01 (Mathf. InverseLerp (360, 300, Mathf.Clamp (angleZ, 300, 360)) - driveR.normalizedTime), indexLean) * goofy;
			
			L_driveR.normalizedTime = Mathf. Lerp (L_driveR.normalizedTime, Mathf. InverseLerp (360, 300, Mathf.Clamp (angleZ, 300, 360)) * Mathf. InverseLerp (5, 20, moveController.info.velocity), indexLean) * regular;
			L_leanR.normalizedTime = Mathf. Lerp (L_leanR.normalizedTime, Mathf.Clamp01 (Mathf. InverseLerp (360, 300, Mathf.Clamp (angleZ, 300, 360)) - L_driveR.normalizedTime), indexLean) * regular;
		}
	}
	
	/// <summary>
	/// Shifts angles above 180 down by 360, so 350 becomes -10. Angles of 180 or less, including
	/// negatives, are returned unchanged.
	/// </summary>
	public float Get180Angle (float angle)
	{
		if (angle > 180) {
			angle -= 360;
		}
		
		return angle;
	}
	
	void AddCCW_CWAnimations ()
	{
		leanCCW.enabled = true;
		leanCW.enabled = true;

		L_leanCCW.enabled = true;
		L_leanCW.enabled = true;
		
		// A positive turn raises CCW toward the turn value by 5% of the gap per call while CW
		// fades at the same rate. A negative turn raises CW toward |turn| by 15% per call while
		// CCW fades by 15%. Each result is multiplied by the stance factor, and that product is
		// what the next call smooths from.
		if (moveController.info.turn > 0) {
			leanCCW.weight = Mathf.Lerp (leanCCW.weight, moveController.info.turn, 0.05f) * goofy;
			leanCW.weight = Mathf.Lerp (leanCW.weight, 0, 0.05f) * goofy;
			
			L_leanCCW.weight = Mathf.Lerp (L_leanCCW.weight, moveController.info.turn, 0.05f) * regular;
			L_leanCW.weight = Mathf.Lerp (L_leanCW.weight, 0, 0.05f) * regular;
		} else if (moveController.info.turn < 0) {
			leanCW.weight = Mathf.Lerp (leanCW.weight, Mathf.Abs (moveController.info.turn), 0.15f) * goofy;
			leanCCW.weight = Mathf.Lerp (leanCCW.weight, 0, 0.15f) * goofy;
			
			L_leanCW.weight = Mathf.Lerp (L_leanCW.weight, Mathf.Abs (moveController.info.turn), 0.15f) * regular;
			L_leanCCW.weight = Mathf.Lerp (L_leanCCW.weight, 0, 0.15f) * regular;
		} else {
			// With no turn, both fade faster as speed rises over 0 to 10. At rest, CCW uses 0.1
			// and CW uses 0.15 per call; at speed 10 or more, they use 0.15 and 0.3.
			leanCCW.weight = Mathf.Lerp (leanCCW.weight, 0, Mathf.Lerp (0.1f, 0.15f, Mathf. InverseLerp (0, 10, moveController.info.velocity))) * goofy;
			leanCW.weight = Mathf.Lerp (leanCW.weight, 0, Mathf.Lerp (0.15f, 0.3f, Mathf. InverseLerp (0, 10, moveController.info.velocity))) * goofy;
			
			L_leanCCW.weight = Mathf.Lerp (L_leanCCW.weight, 0, Mathf.Lerp (0.1f, 0.15f, Mathf. InverseLerp (0, 10, moveController.info.velocity))) * regular;
			L_leanCW.weight = Mathf.Lerp (L_leanCW.weight, 0, Mathf.Lerp (0.15f, 0.3f, Mathf. InverseLerp (0, 10, moveController.info.velocity))) * regular;
		}
	}
	
	void AddFallAnimation ()
	{
		fall.enabled = true;
		
		// On the ground, the fall pose eases off by 30% of its gap per call. In the air while
		// turning past 0.05, it eases off by 10%.
		if (moveController.info.onSurface) {
			fall.normalizedTime = Mathf. Lerp (fall.normalizedTime, 0, 0.3f);
		} else {
			if (Mathf.Abs (moveController.info.turn) > 0.05f) {
				fall.normalizedTime = Mathf. Lerp (fall.normalizedTime, 0, 0.1f);
			} else {
				// Otherwise the target is speed over 0 to 30, minus how far the speed idle sits
				// below its midpoint. Speed 30 with idle time 0.2 gives 1 - clamp01(0.8 - 0.5) =
				// 0.7, and an idle time of 0.5 or more subtracts nothing.
				fall.normalizedTime = Mathf. Lerp (fall.normalizedTime,
			                                   Mathf. InverseLerp (0, 30, moveController.info.velocity) - Mathf.Clamp01 (Mathf. Lerp (1, 0, idle_of_speed.normalizedTime) - 0.5f), 0.15f);
			}
		}
	}
	
	public void PlayJumpFunAnimation ()
	{
		// If the clip is already playing, nothing restarts. This trick does not call TricON, so
		// the delegate stays in normal mode.
		if (!animation.IsPlaying (jump_fun.name)) {
			animation.CrossFade(jump_fun.name, 0.5f);
		}
	}
	
	public void PlayJumpTurnBack ()
	{
		// The stance picks the clip, which starts with a 0.1 s cross-fade only if it is not
		// already playing, and its length goes to TricON so normal animation resumes when it ends.
		// The achievement unlock below runs on every call, even when the clip was already playing.
		if (idleStay) {
			if (!animation.IsPlaying (jump_turn_back.name)) {
				animation.CrossFade(jump_turn_back.name, 0.1f);
				TricON (jump_turn_back.length);
			}
		} else {
			if (!animation.IsPlaying (jump_turn_back_L.name)) {
				animation.CrossFade(jump_turn_back_L.name, 0.1f);
				TricON (jump_turn_back_L.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_JUMP_TURN_BACK");
	}

	public void PlayJumpTurnBack_withHand ()
	{
		if (idleStay) {
			if (!animation.IsPlaying (jump_turn_back_stoika_na_ruke_R.name)) {
				animation.CrossFade(jump_turn_back_stoika_na_ruke_R.name, 0.1f);
				TricON (jump_turn_back_stoika_na_ruke_R.length);
			}
		} else {
			if (!animation.IsPlaying (jump_turn_back_stoika_na_ruke_L.name)) {
				animation.CrossFade(jump_turn_back_stoika_na_ruke_L.name, 0.1f);
				TricON (jump_turn_back_stoika_na_ruke_L.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_WITH_HAND");
	}

	public void PlayJumpTurnBack_withHandRotate ()
	{
		if (idleStay) {
			if (!animation.IsPlaying (jump_turn_back_stoika_na_ruke_turn_R.name)) {
				animation.CrossFade(jump_turn_back_stoika_na_ruke_turn_R.name, 0.1f);
				TricON (jump_turn_back_stoika_na_ruke_turn_R.length);
			}
		} else {
			if (!animation.IsPlaying (jump_turn_back_stoika_na_ruke_turn_L.name)) {
				animation.CrossFade(jump_turn_back_stoika_na_ruke_turn_L.name, 0.1f);
				TricON (jump_turn_back_stoika_na_ruke_turn_L.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_WITH_HAND_ROTATE");
	}
	
	public void PlayJumpBackLong (float distance)
	{
			// The same clip plays for either idleStay value.
			if (!animation.IsPlaying (jump_turn_vertikal_turn_long.name)) {
				animation.CrossFade(jump_turn_vertikal_turn_long.name, 0.1f);
				TricON (jump_turn_vertikal_turn_long.length);
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_VERTICAL_TURN");
			}
	}
	
	public void PlayJumpBackSmall (float distance)
	{
			if (!animation.IsPlaying (jump_turn_vertikal_turn_small.name)) {
				animation.CrossFade(jump_turn_vertikal_turn_small.name, 0.1f);
				TricON (jump_turn_vertikal_turn_small.length);
			}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_VERTICAL_TURN");
	}
	
	public void PlayJumpTurnBackLong (float distance)
	{
			if (!animation.IsPlaying (jump_turn_back_long.name)) {
				// Shorter distances play faster. A distance of 25 or more gives speed 1, 18 gives
				// 1.5, and 11 or less gives 2.
				jump_turn_back_long.speed = 1 + Mathf.InverseLerp (25, 11, distance);
				
				animation.CrossFade(jump_turn_back_long.name, 0.1f);
				TricON (jump_turn_back_long.length);
			}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_DISTANCE");
	}
	
	public void PlayJumpTurnBackSmall (float distance)
	{
			if (!animation.IsPlaying (jump_turn_back_small.name)) {
				// The small variant maps distances from 17 down to 3: 10 gives speed 1.5, and 3 or
				// less gives 2.
				jump_turn_back_small.speed = 1 + Mathf.InverseLerp (17, 3, distance);
				
				animation.CrossFade(jump_turn_back_small.name, 0.1f);
				TricON (jump_turn_back_small.length);
			}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_DISTANCE");
	}
	
	public void PlayJumpTurnBackLongRotate (float distance)
	{
			if (!animation.IsPlaying (jump_turn_back_long_rotate.name)) {
				jump_turn_back_long_rotate.speed = 1 + Mathf.InverseLerp (25, 11, distance);
				
				animation.CrossFade(jump_turn_back_long_rotate.name, 0.1f);
				TricON (jump_turn_back_long_rotate.length);
			}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_ROTATE");
	}
	
	public void PlayJumpTurnBackSmallRotate (float distance)
	{
			if (!animation.IsPlaying (jump_turn_back_small_rotate.name)) {
				jump_turn_back_small_rotate.speed = 1 + Mathf.InverseLerp (17, 3, distance);
				
				animation.CrossFade(jump_turn_back_small_rotate.name, 0.1f);
				TricON (jump_turn_back_small_rotate.length);
			}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_BACK_ROTATE");
	}
	
	public void PlayJumpTurnForw ()
	{
		if (idleStay) {
			if (!animation.IsPlaying (flip_turn_forw_R.name)) {
				animation.CrossFade(flip_turn_forw_R.name, 0.1f);
				TricON (flip_turn_forw_R.length);
			}
		} else {
			if (!animation.IsPlaying (flip_turn_forw_L.name)) {
				animation.CrossFade(flip_turn_forw_L.name, 0.1f);
				TricON (flip_turn_forw_L.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_FORWARD");
	}
	
	public void PlayJumpTurnForwHand ()
	{
		if (idleStay) {
			if (!animation.IsPlaying (flip_turn_forw_R_hand.name)) {
				animation.CrossFade(flip_turn_forw_R_hand.name, 0.1f);
				TricON (flip_turn_forw_R_hand.length);
			}
		} else {
			if (!animation.IsPlaying (flip_turn_forw_L_hand.name)) {
				animation.CrossFade(flip_turn_forw_L_hand.name, 0.1f);
				TricON (flip_turn_forw_L_hand.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_FORWARD_HAND");
	}
	
	public void PlayJumpTurnForwRotationZ ()
	{
		if (idleStay) {
			if (!animation.IsPlaying (flip_turn_forw_R_rotate_Z.name)) {
				animation.CrossFade(flip_turn_forw_R_rotate_Z.name, 0.1f);
				TricON (flip_turn_forw_R_rotate_Z.length);
			}
		} else {
			if (!animation.IsPlaying (flip_turn_forw_L_rotate_Z.name)) {
				animation.CrossFade(flip_turn_forw_L_rotate_Z.name, 0.1f);
				TricON (flip_turn_forw_L_rotate_Z.length);
			}
		}
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TURN_FORWARD_ROTATE_Z");
	}
	
	void TricON (float offTime)
	{
		// Swaps the delegate so normal blending stops, drops both IK limbs to transition 0, and
		// schedules TricOff by name after offTime seconds.
		playAnimations = new AnimationStep (stopAllAnimations_tricks);
		isDownPlay = true;
		IKleft.transition = 0;
		IKright.transition = 0;
		Invoke ("TricOff", offTime);
	}

	void TricOff ()
	{
		// Cancelling first keeps a second trick ending from stacking two IKreturn repeats; the
		// rest restores the normal delegate and the disabled layers.
		CancelInvoke ("IKreturn");
		InvokeRepeating ("IKreturn", 0.1f, 0.01f);
		
		isTrick = false;
		playAnimations = new AnimationStep (playAnimations_Normal);
		cloth_anim_add.enabled = true;
		add_hi_speed_vibrate.enabled = true;
		moveController.info.trickOn = false;
		if(moveController.blur != null)
			moveController.blur.blurAmount = 0.2f;
		
		// The time passed is two seconds before now, so PlayDownAnimation sees 2 s on the ground.
		// That gives down_hard at weight (2 - 0.7) / 2.3 ≈ 0.57 and the down sound.
		if (isDownPlay) {
			PlayDownAnimation (Time.timeSinceLevelLoad - 2);
		}
	}

	public void FallingON (float speed)
	{
		moveController.info.fallingOn = true;
		AnimationState anim;
		// A speed above 20 picks the long fall clip, and 20 or less picks the short one. CrossFade
		// uses the default fade length, and the fall lasts the clip's length before FallingOff
		// restores normal play.
		if (speed > 20) {
			anim = falling;
		} else {
			anim = falling_short;
		}
		animation.CrossFade (anim.name);
		
		playAnimations = new AnimationStep (stopAllAnimations_falling);
		IKleft.transition = 0;
		IKright.transition = 0;
		Invoke("FallingOff", anim.length);
	}
	
	void FallingOff ()
	{
		// Restores the delegate, layers and IK easing as TricOff does, but leaves isTrick,
		// trickOn, blur and the landing additive as they are.
		moveController.info.fallingOn = false;
		playAnimations = new AnimationStep (playAnimations_Normal);
		cloth_anim_add.enabled = true;
		add_hi_speed_vibrate.enabled = true;
		
		CancelInvoke ("IKreturn");
		InvokeRepeating ("IKreturn", 0.1f, 0.01f);
	}

	
	public void PlayDownAnimation (float time)
	{
		AnimationState anim;
		// The gap from time to now picks the clip. Under 1 s gives the light landing, weighted
		// over -0.7 to 1 (0.15 s gives 0.5). From 1 s up gives the hard landing, weighted over 0.7
		// to 3, with the pain sound above 3 s and the down sound otherwise.
		float timeOnGround = Time.timeSinceLevelLoad - time;
		if (timeOnGround < 1) {
			anim = down;
			anim.weight = Mathf.InverseLerp (-0.7f, 1f, timeOnGround);
		} else {
			anim = down_hard;
			anim.weight = Mathf.InverseLerp (0.7f, 3f, timeOnGround);
			if (timeOnGround > 3)
				SoundsController.sounder.PlaySexSound ("pain", 7);
			else
				SoundsController.sounder.PlaySexSound ("down", 2);
		}

		anim.wrapMode = WrapMode.Once;
		anim.enabled = true;
	}
	
	public void PlayJumpUPAnimation ()
	{
		// Stopping first makes the cross-fade restart the clip from its beginning even mid-play.
		// StopSameLayer halts other layer-7 clips, such as the fall clips.
		if (animation.IsPlaying (UP_final.name))
			animation.Stop (UP_final.name);
		
		animation.CrossFade (UP_final.name, 0.1f, PlayMode.StopSameLayer);
	}

	public IEnumerator SetGoofyStand ()
	{
		UP_final = animation ["jump_UP_idle_final_R"];
		UP_final.layer = 7;

		// Every 0.01 s, goofy closes 5% of its gap to 1 and regular takes the remainder. Starting
		// from 0, it needs 77 steps (0.95^77 ≈ 0.019) to pass 0.98, and then both snap to exact
		// values.
		while (goofy < 0.98f) {
			goofy = Mathf.Lerp (goofy, 1, 0.05f);
			regular = 1 - goofy;
			yield return new WaitForSeconds (0.01f);
		}
		goofy = 1;
		regular = 0;
	}

	public IEnumerator SetRegularStand ()
	{
		UP_final = animation ["jump_UP_idle_final_L"];
		UP_final.layer = 7;

		// Mirror of SetGoofyStand that fades in the L_ set and selects the _L jump-up finish clip.
		while (regular < 0.98f) {
			regular = Mathf.Lerp (regular, 1, 0.05f);
			goofy = 1 - regular;
			yield return new WaitForSeconds (0.01f);
		}
		goofy = 0;
		regular = 1;
	}

	/// <summary>
	/// After the win clip finishes, it runs 100 steps 0.01 s apart. Each step keeps 93% of the
	/// velocity, so about 0.07% is left at the end (0.93^100). It also fades the riding sound and
	/// calls EndMover on every step, then stops that sound and freezes the body.
	/// </summary>
	public IEnumerator PlayWinAnimation ()
	{
		// StopAll clears every other clip first, and the loop polls every 0.01 s until the win
		// clip has stopped before the slowdown starts.
		animation.CrossFade ("win_to_tired", 1, PlayMode.StopAll);
		while (animation.IsPlaying("win_to_tired"))
		{
			yield return new WaitForSeconds(0.01f);
		}
		animation.CrossFade ("win_to_tired_idle", 3);
		for(int i = 0; i < 100; i++)
		{
			float speed = rigidbody.velocity.magnitude;
			rigidbody.velocity = rigidbody.velocity.normalized * speed * 0.93f;
			SoundsController.sounder.audioMain.volume = Mathf.Lerp(SoundsController.sounder.audioMain.volume, 0, 0.1f);
			moveController.EndMover();
			yield return new WaitForSeconds(0.01f);
		}
		SoundsController.sounder.audioMain.Stop();
		// The freeze comes after the 100 damping steps, so the body settles before it is locked.
		moveController.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	void ChangeJumpAnimation (bool swipe)
	{
		// Random.Range with int bounds returns 1 to 9. For a swipe, 1 to 4 picks jumpR and 5 to 9
		// picks the spine variant. Otherwise, 1 to 2 picks jump_idle2, 3 to 5 picks jump_idle3,
		// and 6 to 9 picks jump_idle4.
		choisenIndex = Random.Range (1, 10);
		if (swipe == true) {
			if (choisenIndex < 5)
				jump_name = jumpR.name;
			else { 
				jump_name = jumpR_spine.name;
			}
			ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_JUMP_SWIPE");
		} else {
			if (choisenIndex < 3) {
				jump_name = jump_idle2.name;
			} else if (choisenIndex < 6) {
				jump_name = jump_idle3.name;
			} else {
				jump_name = jump_idle4.name;
			}
		}
	}
}
