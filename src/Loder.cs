/*
 * Loads the player into a snowboard level and holds them at a start screen until a key is pressed.
 * Start is a coroutine. It reads PlayerPrefs into the static info, spawns the rider prefab for the
 * profile's skin and picks the quest and start point. It then either seats the rider in a
 * helicopter or places them on the slope, and wires up cameras, sound, trick checking and the
 * start-screen text. Update waits for the first key and then releases the rider, either at once or
 * one second later through Helicopter_away_2. Both paths call SetGameLogic to spawn the quest
 * objects and then disable this component, which also stops OnGUI from drawing the panel laid out
 * by InitControls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Loder : MonoBehaviour 
{	
	/// <summary>
	/// Start point. If it is set in the Inspector, SetQuest forces Quests.None; otherwise SetQuest
	/// fills it with a child of this transform.
	/// </summary>
	public Transform choisen;
	/// <summary>
	/// Static, so it outlives this instance; OnDestroy clears it together with info.
	/// </summary>
	public static GameObject rider;
	public GameObject flags;
	[HideInInspector] public Texture texBoard;
	GameObject oldCamera;
	/// <summary>
	/// LoderInfo is a struct held in a static field, so writes such as info.quest = ... change the
	/// shared copy directly.
	/// </summary>
	public static LoderInfo info;
	/// <summary>
	/// Cast to int to index Base.reloadInfo.questIcons in DrawLoderMessage.
	/// </summary>
	public enum Quests
	{
		None = 0,
		Flags = 1,
		Deposit = 2,
		Time = 3,
		Jumps = 4,
		Avalanche = 5,
		Cups = 6
	}
	Animator_OWN animator;
	CursorController cursor;
	MoveController mover;
	Transform helicopter;
	CameraController orbit;
	Helicopter_camera heli_camera;
	string model;
	Transform charPoint;
	public GUISkin current;
	GUIStyle styleWindow;
	GUIStyle styleHeader;
	GUIStyle content;
	int fontSize, fontSizeMessage;
	/// <summary>
	/// Holds the three start-screen lines: the quest or tutorial text, the best time or max speed,
	/// and the board HP. The initializer reads Base.texts when the component is created, so the
	/// text table must already be loaded by then.
	/// </summary>
	readonly string[] textMessage = new string[3] {Base.texts[41], string.Empty, string.Empty};
	public Color snowTreeColor = Color.white;
	public Material snowTreeMat;	
	/// <summary>
	/// Layout slots filled by InitControls: 0 is the panel, 1 the key prompt below it, 2 the
	/// header, 3 the quest icon, and 4 to 6 the three text lines.
	/// </summary>
	readonly Rect[] rect = new Rect[7];
	/// <summary>
	/// Flags route in 0..5, picked by SetQuest; SetGameLogic also uses it to name the Route_N
	/// prefab.
	/// </summary>
	int route;
	/// <summary>
	/// Per-location tables indexed by route, holding the names of start-point children of this
	/// transform. flags_flank3 is used for every location other than 1 and 2.
	/// </summary>
	readonly string[] flags_flank1 = new string[6] {"loc_0","loc_0","loc_1","loc_1","loc_2","loc_2"};
	readonly string[] flags_flank2 = new string[6] {"loc_1","loc_2","loc_0","loc_1","loc_0","loc_2"};
	readonly string[] flags_flank3 = new string[6] {"loc_1","loc_2","loc_1","loc_0","loc_0","loc_2"};
	
	public struct LoderInfo
	{
		public AudioClip musicTrack; 
		public bool sound;
		public float soundVolume;
		public bool messages;
		public int location;
		public int route;
		public int tutorial;
		public int controls;
		public bool easyHUD;
		public Quests quest;
		public int pointTotal;
		public int cupsTotal;
		/// <summary>
		/// Only the alpha channel is handled here: Update fades it toward zero while this component
		/// is enabled.
		/// </summary>
		public Color ColorMessage;
		public bool NPCload;
	}
	
	/// <summary>
	/// Static fields survive a scene change, so they are reset here and the next load starts from
	/// defaults.
	/// </summary>
	void OnDestroy()
	{
		rider = null;
		info = new LoderInfo();
	}
	
	IEnumerator Start()
	{
		// This must run before SetQuest, which picks the flag table from info.location.
		info.location = PlayerPrefs.GetInt("flank", 0);
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality", 0));
		info.easyHUD = PlayerPrefs.GetInt("video1", 0) == 0 ? false : true;
		info.messages = PlayerPrefs.GetInt("messages", 1) == 0 ? false : true;
		oldCamera = GameObject.Find("OldCamera");
		texBoard = Base.curBoard;
		styleWindow = current.GetStyle("General_window");
		styleHeader = current.GetStyle("General_window_header");
		content = current.GetStyle("LoadingContent");
		
		if (Base.profile.currentSkin == 0) { model = "Jackson"; }
		else if (Base.profile.currentSkin == 1) { model = "Sarah"; }
		else if (Base.profile.currentSkin == 2) { model = "Andy"; }
		else { model = "Santa"; }
		
		// Spawned at the origin facing 90 degrees; it is placed after SetQuest has chosen the
		// start point.
		rider = (GameObject) Instantiate(Resources.Load(string.Format("Prefabs/Characters/{0}", model)), Vector3.zero, Quaternion.Euler(0.0f, 90.0f, 0.0f));	
		rider.name = rider.name.Replace("(Clone)", string.Empty);
		SetQuest();	
		yield return new WaitForSeconds(0.1f);
		
		// A saved position means a reload. The rider drops in one unit above it and no helicopter
		// is looked up, so helicopter stays null and the orbit-camera branch below is taken.
		if (Base.reloadInfo.position != Vector3.zero)
		{
			rider.transform.position = Base.reloadInfo.position + Vector3.up;
			rider.transform.rotation = Quaternion.identity;
		}
		else
		{
			GameObject helic = GameObject.Find("/Helicopter");
			if (helic != null)
			{
				helicopter = helic.transform;
				helicopter.position = choisen.position;
				helicopter.rotation = choisen.rotation;
				// While the rider is seated, both IK limbs are switched off; Helicopter_away_2
				// sets them back to 1.
				rider.animation.Play("heli_idle");
				rider.transform.Find("ikRight").GetComponent<ownIkLimb>().transition = 0.0f;
				rider.transform.Find("ikLeft").GetComponent<ownIkLimb>().transition = 0.0f;
				
				// Seat transform; Update snaps the rider to it every frame until this component is
				// disabled.
				charPoint = helicopter.Find("copter_root/kopter/pers_position/loc_position");
			}
			else
			{
				rider.transform.position = choisen.position;
				rider.transform.rotation = choisen.rotation;
			}
		}
		
		yield return new WaitForSeconds(0.1f);
		
		animator = rider.GetComponent<Animator_OWN>();
		cursor = Camera.main.GetComponent<CursorController>();
		mover = rider.GetComponent<MoveController>();
		orbit = Camera.main.GetComponent<CameraController>();
		
		// The board texture comes from Base.curBoard, copied in Start.
		rider.transform.Find("board").renderer.material.mainTexture = texBoard;
		
		if (helicopter != null)
		{
			heli_camera = Camera.main.GetComponent<Helicopter_camera>();
			heli_camera.target = helicopter.Find("camera");
			heli_camera.transform.position = helicopter.position;
		}
		else
		{
			Camera.main.GetComponent<Helicopter_camera>().enabled = false;
			orbit = Camera.main.GetComponent<CameraController>();
			orbit.target = rider.transform;
			orbit.enabled = true;
			orbit.transform.position = rider.transform.position;
		}
		
		// Motion blur is enabled only when the video2 pref is 1 and the camera has a MotionBlur
		// component.
		if (PlayerPrefs.GetInt("video2", 0) == 1)
		{
			mover.blur = Camera.main.GetComponent<MotionBlur>();
			if (mover.blur != null) { mover.blur.enabled = true; }
		}
		
		info.sound = PlayerPrefs.GetInt("sound", 1) == 0 ? false : true;
		if (!info.sound) { SoundsController.sounder.AllSoundOff(); }
		info.soundVolume = PlayerPrefs.GetFloat("soundVolume", 0.8f);
		SoundsController.sounder.SetSoundVolume(info.soundVolume);
		info.controls = PlayerPrefs.GetInt("Controls", 2);
		
		// Needs mover and rider from above. It also sets info.tutorial, which SetHelpString reads
		// next, so the order of these calls matters.
		SetLocationsSettings();
		
		orbit.moveController = mover;

		SetHelpString();
		InitControls();
		
		// Flags quests load an NPC; a Santa rider gets NPChar_3 instead of the Santa NPC. Update
		// calls LetsGo on it at the first key press.
		if (info.quest == Quests.Flags)
		{
			info.NPCload = true;
			string NPCmodel = "NPchar_Santa";	
			if (model == "Santa") { NPCmodel = "NPChar_3"; }
			Instantiate(Resources.Load("Prefabs/NPC/" + NPCmodel), Vector3.zero, Quaternion.Euler(0.0f, 90.0f, 0.0f));
		}
	}
	
	void Update()
	{
		// Input is ignored while the OldCamera object still exists and while the helicopter drop
		// is pending. On the first key press after that, the music volume is doubled.
		if (!oldCamera && Input.anyKeyDown && !IsInvoking("Helicopter_away_2"))
		{
			MusicController.audioSources[0].volume *= 2;
			MusicController.audioSources[1].volume *= 2;
			// In the helicopter branch this component stays enabled for one more second.
			// IsInvoking blocks a second trigger, and the else branch keeps the rider on the seat
			// while the jump animation plays.
			if (helicopter != null)
			{
				rider.animation.Play("heli_jump");
				helicopter.GetComponent<Helicopter>().Helicopter_Away();
				Invoke("Helicopter_away_2", 1.0f);
			}
			else
			{
				Transform snowboard = rider.transform.Find("board");
				snowboard.GetComponent<SnowTrack>().enabled = true;
				
				rider.rigidbody.useGravity = true;
				animator.enabled = true;
			
				rider.animation.playAutomatically = false;
			
				cursor.enabled = true;
				cursor.moveController = mover;
				mover.enabled = true;
				SetGameLogic();
				// Disabling this component stops Update and OnGUI, so the start panel disappears
				// as play begins.
				enabled = false;
			}
			
			if (info.NPCload)
			{
				// Any failure, such as no object tagged NPC, is logged and clears NPCload.
				try { GameObject.FindWithTag("NPC").GetComponent<NPCcontroller>().LetsGo(); }
				catch (System.Exception e)
				{ info.NPCload = false; Debug.Log( "_____ Error NPC "+e.Message ); }
			}
		}
		else
		{
			// Runs on every frame without a triggering key, including the whole time OldCamera
			// still exists.
			if (charPoint != null)
			{
				rider.transform.position = charPoint.position;
				rider.transform.rotation = charPoint.rotation;
			}
			
			// Message handling
			if (info.ColorMessage[3] > 0.0f)
			{
				// With t = 0.003 the alpha shrinks by 0.3% per frame, so from 1.0 it takes about
				// 767 frames to fall below 0.1 and snap to zero; the speed depends on frame rate.
				info.ColorMessage[3] = Mathf.Lerp(info.ColorMessage[3], 0.0f, 0.003f);
				if (info.ColorMessage[3] < 0.1f) { info.ColorMessage[3] = 0.0f; }
			}
		}
	}
	
	/// <summary>
	/// Initializes the controls.
	/// </summary>
	void InitControls()
	{
		// A screen at least 2048 wide gets a double-size header.
		bool bigScreen = Screen.width >= 2048;
		
		fontSize = (int)(70 * Base.interfaceRatio);
		fontSizeMessage = (int) (80 * Base.interfaceRatio);
		
		// The panel is a 4:3 box at 80% of screen height. At 1920x1080 this gives ScrH 864 and
		// ScrW 1152, with the box at (384, 108).
		float ScrH = Screen.height * 0.8f;
		float ScrW = ScrH / 3 * 4;
		
		Rect rectBackr = new Rect((Screen.width - ScrW)*0.5f, (Screen.height - ScrH)*0.5f, 
					ScrW , ScrH );
		rect[0] = rectBackr;
		
		// The key-prompt strip sits just under the panel, one tenth of its height: 86.4 at 1080p.
		rect[1] = new Rect(rectBackr.x, rectBackr.y+rectBackr.height, rectBackr.width, rectBackr.height *0.1f);
		
		float side = bigScreen ? 512f : 256f;
		float height = bigScreen ? 128f : 64f;
		// The header is right-aligned to the panel and raised 51.2 above it. At 1080p that puts it
		// at (1277, 56.8) with size 256x64.
		float headerX = rectBackr.x+rectBackr.width-side-3;
		float headerY = rectBackr.y - 64f*0.8f;
		
		if (bigScreen)
		{
			headerX += 5;
			headerY -= 64;
		}
		
		Rect rectHeader = new Rect(headerX, headerY, side, height);
		rect[2] = rectHeader;
		
		// Message area
		float size = ScrH * 0.30f;
		// The icon is a centred square, 30% of ScrH (259.2 at 1080p), placed 10% of the panel
		// height below the panel top.
		Rect icon = new Rect( rectBackr.x + (rectBackr.width-size)/2, 
						rectBackr.y + rectBackr.height * 0.10f, size, size);
		rect[3] = icon;
		Rect textRect = new Rect(rectBackr.x, icon.y + icon.height, 
					rectBackr.width, rectBackr.height * 0.3f);
		rect[4] = textRect;
		// Line two overlaps the lower 30% of the first text area; line three starts right under
		// it. At 1080p they start at y 635.04 and 712.8.
		rect[5] = new Rect(rectBackr.x, 
					textRect.y + textRect.height - textRect.height * 0.30f, 
					rectBackr.width, rectBackr.height * 0.2f);
		rect[6] = new Rect(rectBackr.x, 
					textRect.y + textRect.height, 
					rectBackr.width, rectBackr.height * 0.2f);
	}
	
	#region Draw Message
	void OnGUI()
	{
		GUI.skin = current;
		
		DrawLoderMessage();

		if (!oldCamera)
		{
			//helpString
			GUI.skin.customStyles[31].fontSize = fontSize;
			GUI.skin.customStyles[31].alignment = TextAnchor.MiddleCenter;
			// PingPong moves alpha 0 to 1 and back every 2 seconds, so the prompt pulses. The
			// writes above change customStyles[31] on the skin itself.
			float alpha = Mathf.PingPong(Time.timeSinceLevelLoad, 1.0f);
			GUI.skin.customStyles[31].normal.textColor = new Color(0.57f, 0.0f, 0.0f, alpha);
			GUI.Box(rect[1], Base.texts[52] , GUI.skin.customStyles[31]);
		}
		
	}
	
	void DrawLoderMessage()
	{
		bool bigScreen = Screen.width >= 2048;
		
		// Background
		GUI.Label(rect[0], string.Empty, styleWindow);
		
		GUI.backgroundColor = new Color(1f, 1f, 1f, 0.8f);
		
		// The icon style name comes from Base.reloadInfo.quest, not info.quest, so it is still
		// chosen when a preset start point forced Quests.None.
		GUI.Label(rect[3], string.Empty, GUI.skin.GetStyle(Base.reloadInfo.questIcons[(int)Base.reloadInfo.quest]) );
		
		GUI.backgroundColor = Color.white;
		
		if (bigScreen)
		{
			styleHeader.fontSize = 65;
			styleHeader.alignment = TextAnchor.MiddleCenter;
			// On big screens the header background is drawn first with no text. The text is then
			// drawn without the background, 1/7 of the rect height lower, so the text moves while
			// the background stays put.
			GUI.Label(rect[2], string.Empty, styleHeader);
			Texture2D backup = styleHeader.normal.background;
			styleHeader.normal.background = null;
			Rect rect2b = new Rect(rect[2]);
			rect2b.y += rect2b.height / 7f;
			GUI.Label(rect2b, Base.texts[51], styleHeader);
			styleHeader.normal.background = backup;
		}
		else
		{
			GUI.Label(rect[2], Base.texts[51], styleHeader);
		}
		
		content.fontSize = fontSizeMessage;
		content.alignment = TextAnchor.MiddleCenter;
		content.normal.textColor = Color.black;
		GUI.Label(rect[4], textMessage[0], content);

		content.alignment = TextAnchor.LowerCenter;
		content.normal.textColor = new Color(0.88f, 1.0f, 1.0f, 1.0f);
		GUI.Label(rect[5], textMessage[1], content);
		content.alignment = TextAnchor.LowerCenter;
		
		// HP below 600 makes the third line pulse twice as fast as the key prompt; the same
		// threshold picks its text in SetHelpString.
		if (Base.profile.currentBoard.HP < 600) 
		{ 
			float alpha = Mathf.PingPong(Time.timeSinceLevelLoad*2.0f, 1.0f);
			content.normal.textColor = new Color(0.88f, 1.0f, 1.0f, alpha); 
		}
		else { content.normal.textColor = new Color(0.88f, 1.0f, 1.0f, 1.0f); }
		GUI.Label(rect[6], textMessage[2], content);
	}
	
	void drawLoderMessage_Empty()
	{	
	}
	#endregion

	void SetLocationsSettings()
	{
		// This is the default trick checker; the branches below replace it.
		mover.checkTricks = mover.checkTricks_None;
		
		if (snowTreeMat != null) { snowTreeMat.SetColor("_Color", snowTreeColor); }
		
		if (info.location == 0)
		{
			mover.redMin = 0.15f;
			mover.redMax = 0.25f;
			mover.green = 0.36f;
			rider.transform.Find("board").GetComponent<SnowTrack>().colorAdj = new Color(0.45f, 0.51f, 0.56f, 0f);
			rider.transform.Find("board").GetComponent<SnowTrack>().colorAdjShadow = new Color(0.019f, 0.078f, 0.149f, 0f);
			info.tutorial = PlayerPrefs.GetInt("tutorial", 1);
			// Location 0 reads the tutorial step from prefs, defaulting to 1. Only steps above 1
			// get the tutorial trick checker, so step 1 keeps checkTricks_None.
			if (info.tutorial > 1)
			{
				mover.checkTricks = mover.checkTricks_Tutorial;
			}
		}
		else
		{
			// Locations 1 to 3 each set their own mover and SnowTrack colour values. Any other
			// value leaves them unchanged but still gets the profile's trick checker and no
			// tutorial.
			if (info.location == 1)
			{
				mover.redMin = 0.24f;
				mover.redMax = 0.34f;
				mover.green = 0.37f;
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdj = new Color(0.50f, 0.53f, 0.55f, 0f);
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdjShadow = new Color(0.23f, 0.30f, 0.36f, 0f);
			}
			else if (info.location == 2)
			{
				mover.redMin = 0.19f;
				mover.redMax = 0.29f;
				mover.green = 0.36f;
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdj = new Color(0.59f, 0.59f, 0.6f, 0f);
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdjShadow = new Color(0.06f, 0.10f, 0.14f, 0f);
			}
			else if (info.location == 3)
			{
				mover.redMin = 0.14f;
				mover.redMax = 0.48f;
				mover.green = 0.46f;
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdj = new Color(0.50f, 0.47f, 0.49f, 0f);
				rider.transform.Find("board").GetComponent<SnowTrack>().colorAdjShadow = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			}
			
			SetTricksMethod();
			
			info.tutorial = 0;
		}
	}
	
	void SetTricksMethod()
	{
		// Values outside 1..9 keep the checkTricks_None default assigned in SetLocationsSettings.
		switch (Base.profile.tricks)
		{
			case 1: mover.checkTricks = mover.checkTricks_Normal_1; break;
			case 2: mover.checkTricks = mover.checkTricks_Normal_2; break;
			case 3: mover.checkTricks = mover.checkTricks_Normal_3; break;
			case 4: mover.checkTricks = mover.checkTricks_Normal_4; break;
			case 5: mover.checkTricks = mover.checkTricks_Normal_5; break;
			case 6: mover.checkTricks = mover.checkTricks_Normal_6; break;
			case 7: mover.checkTricks = mover.checkTricks_Normal_7; break;
			case 8: mover.checkTricks = mover.checkTricks_Normal_8; break;
			case 9: mover.checkTricks = mover.checkTricks_Normal_9; break;
		}
	}
	
	/// <summary>
	/// Invoked one second after the jump key. It runs the same release steps as the no-helicopter
	/// branch in Update, and also restores the IK limbs and swaps the helicopter camera for the
	/// orbit camera.
	/// </summary>
	void Helicopter_away_2()
	{
		rider.transform.Find("ikRight").GetComponent<ownIkLimb>().transition = 1.0f;
		rider.transform.Find("ikLeft").GetComponent<ownIkLimb>().transition = 1.0f;
		
		Transform snowboard = rider.transform.Find("board");
		snowboard.GetComponent<SnowTrack>().enabled = true;
		
		heli_camera.enabled = false;
		orbit.target = rider.transform;
		orbit.enabled = true;
		
		rider.rigidbody.useGravity = true;
		animator.enabled = true;
		
		// Detaches the rider from any parent so it no longer moves with the helicopter.
		rider.transform.parent = null;
		rider.animation.playAutomatically = false;
		
		cursor.enabled = true;
		cursor.moveController = mover;
		mover.enabled = true;

		SetGameLogic();
		// Without this, the else branch in Update would keep snapping the rider back onto
		// charPoint.
		enabled = false;
	}
	
	void SetQuest()
	{
		info.quest = Base.reloadInfo.quest;
		// A start point preset in the Inspector means free riding with no quest objects.
		if (choisen != null) 
		{
			info.quest = Quests.None;
		}
		else if (info.quest == Quests.Flags)
		{
			// A negative saved route means none is saved. Random.Range with ints excludes 6, so
			// the result is 0..5. Example: route 4 at location 2 picks child loc_0 and later the
			// prefab Route_4.
			route = Base.reloadInfo.route >= 0 ? Base.reloadInfo.route : UnityEngine.Random.Range(0, 6);
			if (info.location == 1) 
			{
				choisen = transform.Find(flags_flank1[route]);
			}
			else if (info.location == 2)
			{
				choisen = transform.Find(flags_flank2[route]);
			}
			else
			{
				choisen = transform.Find(flags_flank3[route]);
			}
			info.route = route;
		}
		else if (info.quest == Quests.Jumps)
		{
			// Jumps quests always start at the first child; all other quests start at a random
			// child.
			choisen = transform.GetChild(0);
		}
		else
		{
			choisen = transform.GetChild(UnityEngine.Random.Range(0, transform.childCount));
		}
	}
	
	void SetGameLogic()
	{
		// None and Time have no case here, so they spawn nothing.
		switch (info.quest)
		{
			case Loder.Quests.Flags:
			{
				GameObject _flags = (GameObject) Instantiate(Resources.Load("Prefabs/" + Application.loadedLevelName + "/Route_" + route), Vector3.zero, Quaternion.identity);
				_flags.transform.parent = flags.transform;
				_flags.transform.localPosition = Vector3.zero;
				_flags.transform.localRotation = Quaternion.identity;
				// The number of flags in the route is its child count; FlagsLogic is enabled only
				// after the route is parented under flags.
				info.pointTotal = _flags.transform.childCount;
				flags.GetComponent<FlagsLogic>().enabled = true;
				break;
			}
			case Loder.Quests.Deposit:
			{
				Instantiate(Resources.Load("Prefabs/" + Application.loadedLevelName + "/Dollars"), Vector3.zero, Quaternion.identity);
				break;
			}
			case Loder.Quests.Cups:
			{
				GameObject _cups = (GameObject) Instantiate(Resources.Load("Prefabs/" + Application.loadedLevelName + "/Cups"), Vector3.zero, Quaternion.identity);
				info.cupsTotal = _cups.transform.childCount;
				break;
			}
			case Loder.Quests.Jumps:
			{
				GameObject _jumps = (GameObject) Instantiate(Resources.Load("Prefabs/" + Application.loadedLevelName + "/Jumps"), Vector3.zero, Quaternion.identity);
				// Jumps also store their count in cupsTotal.
				info.cupsTotal = _jumps.transform.childCount;
				break;
			}
			case Loder.Quests.Avalanche:
			{
				// Spawned at the rider's current pose.
				Instantiate(Resources.Load("Prefabs/Characters/hero_lavina"), rider.transform.position, rider.transform.rotation);
				break;
			}
		}
	}
	
	void SetHelpString()
	{
		// Only location 0 leaves info.tutorial above zero. In tutorial mode lines two and three
		// stay empty, and line one depends on the step and on the controls scheme.
		if (info.tutorial > 0)
		{
			if (info.tutorial == 1)
			{
				if (info.controls == 0) 
				{
					textMessage[0] = Base.texts[22];
				}
				else if (info.controls == 1)
				{
					textMessage[0] = Base.texts[23];
				}
				else
				{
					textMessage[0] = Base.texts[113]; // alt
				}
			}
			else if (info.tutorial == 2)
			{
				if (info.controls == 0) 
				{
					textMessage[0] = Base.texts[24];
				}
				else if (info.controls == 1)
				{
					textMessage[0] = Base.texts[25];
				}
				else
				{
					textMessage[0] = Base.texts[114]; // alt
				}
			}
			else
			{
				textMessage[0] = Base.texts[26];
			}
		}
		else
		{
			// None and Avalanche keep the default line from the field initializer.
			if (info.quest == Quests.Flags)		{ textMessage[0] = Base.texts[27]; }
			else if (info.quest == Quests.Deposit)	{ textMessage[0] = Base.texts[28]; }
			else if (info.quest == Quests.Cups)		{ textMessage[0] = Base.texts[29]; }
			else if (info.quest == Quests.Jumps)	{ textMessage[0] = Base.texts[30]; }
			else if (info.quest == Quests.Time)
			{ 
				textMessage[0] = Base.texts[31]; 
			}
			
			if (info.quest == Quests.Time)
			{
				if (Base.profile.locTimes.ContainsKey(info.location))
				{
					// Seconds are split into mm:ss. For example, 125.7 gives min 2 and sec 5,
					// shown as " 02:05".
					float t = (float)Base.profile.locTimes[info.location];
					int min = (int)(t / 60);
					int sec = (int)(t % 60);
					textMessage[1] = Base.texts[89] + string.Format(" {0:00}:{1:00}", min, sec);
				}
				else
				{
					textMessage[1] = Base.texts[89] + Base.texts[106];
				}
			}
			else
			{
				textMessage[1] = Base.texts[32] + Base.profile.currentBoard.maxSpeed;
			}
			
			int hp = Base.profile.currentBoard.HP;
			if (hp < 600)
			{
				textMessage[2] = Base.texts[34] + hp.ToString();
			}
			else
			{
				textMessage[2] = Base.texts[33] + hp.ToString();
			}
		}
		
		// In line one the text table marks line breaks as "00", which are turned into CRLF here.
		textMessage[0] = textMessage[0].Replace("00", "\r\n");
	}
}
