/*
 * Runs a board store screen on Unity's immediate-mode GUI. Start lays out scaled rectangles,
 * Update slides three windows and the camera in while the main menu's store flag is set and out
 * after Back_To_MainMenu, and OnGUI draws them. A ray from rayPoint picks the board in front of
 * it; SelectBoard stores its child index and matching Base.Board, which the buy, equip and repair
 * buttons act on. Swipes spin the platform, and when the spin slows SetFidexRotation snaps it to
 * index*24+3 degrees. Leaving the store saves boards and profile.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class Store : MonoBehaviour {
     
	private float refusalFade=1;
	private GUISkin _currentSkin;
	/// <summary>
	/// Index 0 is the top panel, 1 the bottom bar and 2 the info window. 3 and 4 are drawn inside
	/// window 0, and 5 to 12 inside window 2, so their coordinates are relative to those windows.
	/// </summary>
	private readonly Rect[] rect = new Rect[13];
	/// <summary>
	/// Length in seconds of each slide animation, and also the delay at the end of Start.
	/// </summary>
	private const float duration=1;
	private Transform _Camera;
	private Base baseData;
	[HideInInspector]
	public Base.Board selectedBoard;
	public Transform _platform;
	[HideInInspector]
	public int boardChildIndex,fontSize;
	public Transform rayPoint;
	public Transform[] menuBoard;
	public Texture _DetailTile,lock_tex;
	private float deltaTouch;
	[NonSerialized]
	public float startTime;
	private float startTimeBack;
	[NonSerialized]
	public bool _BackToMenu=false;
	private int boardParametesRotate;
	private float ratio;
	/// <summary>
	/// Set in Start and cleared in OnDestroy; CheckBoardsAchivment reads the boards through it.
	/// </summary>
	public static Store _store;
	/// <summary>
	/// Stays true while the snap coroutine runs, so BoardRotate does not start a second one.
	/// </summary>
	private bool isFixedRotation;



	void OnDestroy(){
		_store=null;
	}
	IEnumerator Start (){
		_store=this;
		_currentSkin=Base.Instance.skin;
		baseData=Base.Instance;
		float panel_h=_currentSkin.GetStyle("main_menu_top_panel").normal.background.height;
		
		panel_h=panel_h*Base.interfaceRatio;
		//----BLOCK 1
		rect[0]=new Rect(0,0-Screen.height,Screen.width,panel_h);
		//----BLOCK BUY
		rect[1]= new Rect(0,Screen.height*0.8f+Screen.height,Screen.width, Screen.height*0.2f);
		// Each window starts off screen: the panel one screen height above, the bar one screen
		// height below its resting y of 0.8*height, and the info window one screen width to the
		// right.
		rect[2]= new Rect(Screen.width,Screen.height*0.35f,Screen.width,Screen.height*0.4f);
		
		
		_Camera=Camera.main.transform;

		ratio=Base.interfaceRatio;
		
		
		
	//---- UI -BLOCK 1 -	
		float _w=rect[0].xMax-rect[0].xMin;
		
		GUIStyle money=_currentSkin.GetStyle("menu_money");
		float money_w=money.normal.background.width*ratio;
		float money_h=money.normal.background.height*ratio;	
		// Right-aligns the money label; with a width of 1920 and money_w of 300 it sits at x 1620.
		float x_offset=_w-money_w;
		rect[3]=new Rect(x_offset,0,money_w,money_h);
		
		
		GUIStyle boardName=_currentSkin.GetStyle("board_name");
		float boardName_w=boardName.normal.background.width*ratio;
		float boardName_h=boardName.normal.background.height*ratio;	
		// Centres the board name, then shifts it left by 30 design pixels.
		float boardName_x=(Screen.width-boardName_w)/2f-30*ratio;
		rect[4]=new Rect(boardName_x,0,boardName_w,boardName_h);
		
		
		fontSize=(int)(110*ratio);
	//----
		
		float _h=rect[2].yMax-rect[2].yMin;
		
		// Sizes are design pixels scaled by ratio. The left frame sits at x 0 and the right frame
		// is flush with the window's right edge; with a width of 1920 and a ratio of 0.5, frame_w
		// is 270 and frame_x2 is 1650.
		float frame_w=540*ratio;
		float frame_h=660*ratio;
		float frame_x2=Screen.width-frame_w;
		rect[5]= new Rect(0,0,frame_w,frame_h);//frame -BUY
		rect[6]= new Rect(0,_h*0.1f,frame_w,_h);//text.hp
		rect[7]=new Rect(0,_h*0.3f,frame_w,_h);//price
		
		rect[8]=new Rect(frame_x2,0,frame_w,frame_h);//frame -resp
		rect[9]=new Rect(frame_x2,_h*0.1f,frame_w,_h);
		rect[10]=new Rect(frame_x2,_h*0.3f,frame_w,_h);
	
		GUIStyle button=_currentSkin.GetStyle("Button_general");
		float button_h=button.normal.background.height*ratio;
		float button_w=button.normal.background.width*ratio;
		float button_x=(frame_w-button_w)/2f;
		float button_x2=frame_x2+button_x;
		// Each button is centred under its frame, 15 px above the bottom of the info window:
		// rect[11] on the right (buy/equip) and rect[12] on the left (repair).
		rect[11]=new Rect(button_x2,_h- button_h-15,button_w,button_h);//button
		rect[12]=new Rect(button_x,_h- button_h-15,button_w,button_h);//button
       
	   // These styles belong to the shared Base skin, so the new font sizes also apply wherever
	   // else that skin is used.
	   _currentSkin.GetStyle("menu_money").fontSize=(int)(85*ratio);
		_currentSkin.GetStyle("store_texts").fontSize=(int)(100*ratio);
		button.fontSize=(int)(80*ratio);
		
		yield return new WaitForSeconds(duration);
		// Turns the platform to the equipped board, using the same formula as the snap, so board
		// number 2 gives 51 degrees.
		_platform.eulerAngles=new Vector3(0,Base.profile.currentBoard.number*24+3,0);
	}
	
	void Update(){
		if(Main_menu_start._mainMenu._Store_window){
			// rate counts from 0 at startTime and passes 1 after duration; SmoothStep clamps, so
			// the windows stay at their final positions. Escape only works once rate > 1 has set
			// the Store status.
			float rate=(Time.time-startTime)/duration;
			rect[0].y=Mathf.SmoothStep(0-Screen.height,0,rate);
			rect[1].y=Mathf.SmoothStep(Screen.height*0.8f+Screen.height,Screen.height*0.8f,rate);
			rect[2].x=Mathf.SmoothStep(Screen.width+Screen.width,0,rate);
			_Camera.position=new Vector3(Mathf.SmoothStep(0,4.2f,rate),1,-10);
			BoardRotate();
			if(rate>1 )	Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.Store);
			
			if(Input.GetKeyDown(KeyCode.Escape) && Main_menu_start._mainMenu.status==Main_menu_start.Status.Store)Back_To_MainMenu();	
		}
		// Plays the slide-in in reverse each frame until rate reaches 1, then clears the flag; the
		// status stays None until then.
		if(_BackToMenu){
			Main_menu_start._mainMenu.enabled=true; 
			Main_menu_start._mainMenu._toMenu=true;
			float rate=(Time.time-startTimeBack)/duration;
			rect[0].y=Mathf.SmoothStep(0,0-Screen.height,rate);
			rect[1].y=Mathf.SmoothStep(Screen.height*0.8f,Screen.height*0.8f+Screen.height,rate);
			rect[2].x=Mathf.SmoothStep(0,Screen.width,rate);
			_Camera.position=new Vector3(Mathf.SmoothStep(4.02f,0,rate),1,-10);
			if(rate<1)  Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.None);
			else{
             _BackToMenu=false;
			}
		}
	}
	
	void BoardRotate(){
		RaycastHit hit;
		// The selected board has its _Detail texture cleared, so a hit calls SelectBoard only when
		// a different board comes in front of the ray.
		if(Physics.Raycast(rayPoint.position,rayPoint.forward,out hit,1.2f)){  //raycast to boards
			if(hit.collider.renderer.material.GetTexture("_Detail")!=null)	SelectBoard(hit.collider.name);
		}
		foreach(Touch touch in Input.touches){  //SwipeTouch
			// A new touch stops the snap and kills any spin so the finger takes over directly.
			if(touch.phase==TouchPhase.Began){  // BEGAN
				StopCoroutine("SetFidexRotation");
				isFixedRotation=false;
				_platform.rigidbody.angularVelocity=Vector3.zero;
				deltaTouch=0;
			}
	     	if(touch.phase==TouchPhase.Moved ){// MOVED
				// Moves of 3 px or less are ignored. Larger ones are clamped to ±30 and turn the
				// platform by delta/5 degrees, so a delta of 20 gives -4 degrees; the last delta
				// becomes the release torque.
				if(touch.deltaPosition.x > 3 || touch.deltaPosition.x < -3 ){
					deltaTouch=Mathf.Clamp(touch.deltaPosition.x,-30,30);
					float angle=_platform.localEulerAngles.y-deltaTouch/5;
					_platform.eulerAngles=new Vector3(0,angle,0);
				}
			}
			if(touch.phase==TouchPhase.Ended)_platform.rigidbody.AddTorque(-Vector3.up*deltaTouch);  // BOARD ROTATE
			
		}
		// With no key held, a snap starts once the spin speed falls between 0.1 and 0.3 rad/s.
		if(!Input.anyKey){
         //ANGULAR ROTATION STOPED
		float rotateVelocity=Mathf.Abs(_platform.rigidbody.angularVelocity.y);
		 if(!isFixedRotation && rotateVelocity>0.1f && rotateVelocity<0.3f) StartCoroutine("SetFidexRotation");
		}
		//---
		
		
		if(refusalFade<1 ){
		// refusalFade eases back to 1 after a refused purchase or repair sets it to 0, and it snaps
		// to 1 once above 0.97.
		refusalFade=Mathf.Lerp(refusalFade,1,0.01f);
		if(refusalFade >0.97f)refusalFade=1;
		
		}
		//----
	}
	
	
	void OnGUI(){
		GUI.skin=_currentSkin;
		// Windows 6, 7 and 8 draw the top panel, the info window and the bottom bar.
		GUI.Window(6,rect[0],WindowTopPanel,string.Empty,_currentSkin.GetStyle("main_menu_top_panel"));
		GUI.Window(7,rect[2],WindowBUYInfo,string.Empty,_currentSkin.GetStyle("Unvisible")); //BUY INFO
		GUI.Window(8,rect[1],WindowBar,string.Empty,_currentSkin.GetStyle("Unvisible")); // SOFT & RESP
	}
	
	
	void WindowTopPanel(int windowID){
		GUI.Label(rect[3],"$"+Base.profile.money.ToString("N0"),_currentSkin.GetStyle("menu_money"));
		GUI.skin.GetStyle("board_name").fontSize=fontSize;
		_currentSkin.GetStyle("board_name_active").fontSize=fontSize;
		
		// The equipped board's name tint cycles between light blue and white every two seconds.
		if(selectedBoard.number==Base.profile.currentBoard.number){  // the board is selected
			GUI.skin.GetStyle("board_name_active").padding=new RectOffset(0,0,30,0);
			GUI.backgroundColor=Color.Lerp(new Color(0.67f,0.87f, 0.98f, 1),Color.white,Mathf.PingPong(Time.timeSinceLevelLoad,1));
			GUI.Label(rect[4],selectedBoard.text,_currentSkin.GetStyle("board_name_active"));
			GUI.backgroundColor=Color.white;
		}else{
			GUI.Label(rect[4],selectedBoard.text,_currentSkin.GetStyle("board_name"));
		}
		GUIStyle back=_currentSkin.GetStyle("Back_Button");
		float b_w=back.normal.background.width*ratio;
		float b_h=back.normal.background.height*ratio;	
		if(GUI.Button(new Rect(0,0,b_w,b_h),string.Empty,back))Back_To_MainMenu();	
		
		
	}
	
	
	void WindowBUYInfo(int windowID){
		GUIStyle style=_currentSkin.GetStyle("store_texts");
		GUI.Box(rect[5],string.Empty,_currentSkin.GetStyle("General_window"));
		GUI.Label(rect[6],selectedBoard.HP+" HP",style);
		// A full repair costs 1000 minus HP, so HP 640 is shown as $360.
		GUI.Label(rect[7],"$ "+(1000-selectedBoard.HP).ToString("N0"),style);
		
		GUI.Box(rect[8],string.Empty,_currentSkin.GetStyle("General_window"));
		GUI.Label(rect[9],(selectedBoard.maxSpeed.ToString(CultureInfo.InvariantCulture)+Base.texts[36]),style);
		GUI.Label(rect[10],"$ "+selectedBoard.price.ToString("N0"),style);
		
		GUIStyle g_button=_currentSkin.GetStyle("Button_general");
		g_button.normal.textColor=Color.black;
		
		// A locked, unaffordable board gets a dimmed lock button that only refuses. A locked,
		// affordable one can be bought. The equipped board gets a dimmed button that does nothing.
		// Any other opened board can be equipped.
		if(!selectedBoard.isOpened){
			if(Base.profile.money<selectedBoard.price){
				GUI.backgroundColor=new Color(1,1,1,0.3f);
				g_button.normal.textColor=new Color(0,0,0,0.3f);
				if(GUI.Button(rect[11],lock_tex,g_button))	{refusalFade=0;Main_menu_start._mainMenu.PlayClick(2);}
			}else{
				if(GUI.Button(rect[11],Base.texts[37],g_button)){
					Main_menu_start._mainMenu.PlayClick(1);
					baseData.boards[boardChildIndex].isOpened=true;
					// selectedBoard is reread from the array after the change, before its price is
					// charged.
					selectedBoard=baseData.boards[boardChildIndex];
					baseData.SpendMoney(selectedBoard.price);	
					CheckBoardsAchivment();
				}	
			}
		}else{
			if(selectedBoard.number==Base.profile.currentBoard.number){
				GUI.backgroundColor=new Color(1,1,1,0.3f);
				g_button.normal.textColor=new Color(0,0,0,0.3f);
				if(GUI.Button(rect[11],Base.texts[38],g_button))	Main_menu_start._mainMenu.PlayClick(2);
			}else{
				if(GUI.Button(rect[11],Base.texts[39],g_button)){
					// Equipping copies the board's texture onto the menu board for the current
					// skin and stores it in Base.curBoard and profile.currentBoard.
					menuBoard[Base.profile.currentSkin].renderer.material.mainTexture=_platform.transform.GetChild(boardChildIndex).renderer.material.mainTexture;
					Base.curBoard=menuBoard[Base.profile.currentSkin].renderer.material.mainTexture;
					Base.profile.currentBoard=baseData.boards[boardChildIndex];
					Main_menu_start._mainMenu.PlayClick(1);
				}	
			}
		}

		// At HP 1000 the repair button is only dimmed; a click then costs 0 and passes the money
		// check.
		if(selectedBoard.HP<1000){
			GUI.backgroundColor=Color.white;
			g_button.normal.textColor=Color.black;
		}else{
			GUI.backgroundColor=new Color(1,1,1,0.3f);
			g_button.normal.textColor=new Color(0,0,0,0.3f);
		}
		if(GUI.Button(rect[12],Base.texts[40],g_button)){
			int totalPrice=1000-selectedBoard.HP;
			if(totalPrice>Base.profile.money){
				refusalFade=0;
				Main_menu_start._mainMenu.PlayClick(2);
			}else{
				selectedBoard.HP=1000;
				baseData.boards[boardChildIndex].HP=1000;
				// The equipped board's stored HP is set too, so it matches the array entry.
				if(selectedBoard.number==Base.profile.currentBoard.number)Base.profile.currentBoard.HP =1000;
				baseData.SpendMoney(totalPrice);
				Main_menu_start._mainMenu.PlayClick(1);
				// The running repair total drives the repair achievements and is reported as an
				// event.
				Base.profile.totalMoneyRepair+=totalPrice;
				CheckRepairAchivment();
				ShowAdOnStart.AddToEvent("EVENT_ID_REPAIR_MONEY",(uint)totalPrice);
			}	
		}	
		
		
		// GUI.backgroundColor is global and g_button is a shared style, so both are reset for
		// later drawing.
		GUI.backgroundColor=Color.white;
		g_button.normal.textColor=Color.black;
	}
	
	
	
	void WindowBar(int windowID){
		float wW=rect[1].xMax-rect[1].xMin;
		float wH=rect[1].yMax-rect[1].yMin;
		
		GUI.skin.GetStyle("soft_resp_text").fontSize=(int)(85*ratio);
		GUI.skin.GetStyle("soft_resp_text").alignment=TextAnchor.MiddleLeft;
		GUI.Label(new Rect(wW*0.03f,0,wW*0.2f,wH),"SOFTER",_currentSkin.GetStyle("soft_resp_text"));
		GUI.skin.GetStyle("soft_resp_text").alignment=TextAnchor.MiddleRight;
		GUI.Label(new Rect(wW*0.8f,0,wW*0.18f,wH),"RESPONSIVE",_currentSkin.GetStyle("soft_resp_text"));
		
		GUIStyle bar=_currentSkin.GetStyle("bar_button");
		float b_w=bar.normal.background.width*ratio;
		float b_h=bar.normal.background.height*ratio;
		
		float b_x=(Screen.width-b_w)/2f;

		GUIStyle slider=_currentSkin.GetStyle("slider");
		float s_w=slider.normal.background.width*ratio;
		float s_h=slider.normal.background.height*ratio;
		// The slider starts 32*ratio into the bar and moves 65*ratio per feelRating step; with
		// rating 3 and ratio 1 it sits at b_x+162.
		float s_x2=b_x+32*ratio+(selectedBoard.feelRating-1)*65*ratio;
		GUI.Label(new Rect(b_x,0,b_w,b_h),string.Empty,bar);
		GUI.Label(new Rect(s_x2,0,s_w,s_h),string.Empty,slider);
		
	}

	public void Back_To_MainMenu(){  //--------  STORE --> MAIN MENU    ---------
		// Clearing the store flag stops the slide-in branch of Update. The timers are reset so the
		// return slide and the main menu animate from now.
		Main_menu_start._mainMenu._Store_window=false;
		Main_menu_start._mainMenu._window2_ToMenu_allGroup=true;
		startTimeBack=Time.time;
		startTime=Time.time;
		 Main_menu_start._mainMenu.startTime=Time.time;
		_BackToMenu=true;
		Main_menu_start._mainMenu.CareerCalculate();
		Saver.BinarySave(baseData.boards,Base.fileBoards);
		Saver.EncryptBinarySave<Base.MainData>(Base.profile,Base.fileProfile);
	}
	
	void SelectBoard(string boardName){
		StopCoroutine("RorateBoard");
		// Expects at least 15 platform children. Only the match loses its detail tile and starts
		// spinning; every other board gets the tile back.
		for(int i=0;i<15;i++){
			Transform board=_platform.GetChild(i);
			Material mat=board.renderer.material;
			if(board.name==boardName) {
				mat.SetTexture("_Detail",null);
				boardChildIndex=i;
				StartCoroutine("RorateBoard",board);
				selectedBoard=baseData.boards[i];

			}else{
				mat.SetTexture("_Detail",_DetailTile);
			}
		}
	}
	
	/// <summary>
	/// Turns the board 2 degrees every 0.02 s until SelectBoard stops it. boardParametesRotate
	/// steps 0, 1, 2 every 3 seconds.
	/// </summary>
	IEnumerator RorateBoard(Transform board){
		boardParametesRotate=0;
		
		float time=Time.timeSinceLevelLoad;
		Vector3 rotBoard=board.localEulerAngles;
		while(true){
			float rotY=board.localEulerAngles.y+2;
			board.localEulerAngles=new Vector3(rotBoard.x,rotY,rotBoard.z);
			yield return new WaitForSeconds(0.02f);
			if(Time.timeSinceLevelLoad-time>3){
				boardParametesRotate++;
				time=Time.timeSinceLevelLoad;
				if(boardParametesRotate>2)boardParametesRotate=0;
			}
		}
	}
	#region  Touch+ Rotation
	
	IEnumerator SetFidexRotation(){
		isFixedRotation=true;
		// If the platform has passed more than 4 degrees beyond the current target in the spin
		// direction, the target moves to the neighbour; index 3 aims at 75, so 80.5 while spinning
		// positive gives index 4 and 99. The platform then closes 15% of the gap every 0.02 s
		// until it is within 0.1 degree.
		float targetSign=boardChildIndex*24+3;
		if(_platform.rigidbody.angularVelocity.y>0){
			if(_platform.eulerAngles.y-targetSign>4)	targetSign=GetRightBoard();
		}else{
			if(_platform.eulerAngles.y-targetSign<-4)	targetSign=GetLeftBoard();
		}
		_platform.rigidbody.angularVelocity=Vector3.zero;
		while(Mathf.Abs(_platform.eulerAngles.y-targetSign)>0.1f){
			_platform.eulerAngles=new Vector3(0,Mathf.LerpAngle(_platform.eulerAngles.y, targetSign,0.15f),0);
			yield return new WaitForSeconds(0.02f);
		}
		_platform.eulerAngles=new Vector3(0,targetSign,0);
		isFixedRotation=false;
	}
	
	
	
	float GetRightBoard(){
		// Wraps from 14 to 0, giving 3 degrees.
		if(boardChildIndex<14){	boardChildIndex++;}
		else{boardChildIndex=0;}
		return boardChildIndex*24+3;
	}
	
	
	float GetLeftBoard(){
		// Wraps from 0 to 14, giving 339 degrees.
		if(boardChildIndex>0){boardChildIndex--;}
		else{boardChildIndex=14;}
		return boardChildIndex*24+3;
	}
	
	
	#endregion
	
	
	
	//-----------------achivemnts-------------

	void CheckBoardsAchivment(){
		// Only the tier for the current count is unlocked, so 7 opened boards unlocks BOARDS_5.
		int opened_amount=0;
		foreach(Base.Board item in _store.baseData.boards) if(item.isOpened)opened_amount++;
		if(opened_amount>=2 && opened_amount<5)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_BOARDS_2");
		else if(opened_amount>=5 && opened_amount<10)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_BOARDS_5");
		else if(opened_amount>=10 && opened_amount<15)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_BOARDS_10");
		else if(opened_amount>=15)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_BOARDS_15");
	}
	
	
	
	public void CheckRepairAchivment(){
		// Uses the same banding on the total repair spend, so 6000 unlocks REPAIR_5000.
		int amount=Base.profile.totalMoneyRepair;
			if(amount>=1000 && amount<5000)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_REPAIR_1000");
			else if(amount>=5000 && amount<20000)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_REPAIR_5000");
			else if(amount>=20000)	ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_REPAIR_20000");
	}
}
