/*
 * Draws and animates a profile screen for a menu built with Unity's immediate-mode GUI. It shows a
 * top panel with money, a title and a back button, and a profile window with a name field, two
 * stat bars the player can buy up, character choice and quest icons. Start works out the layout
 * from the screen size and Base.interfaceRatio. Update slides the windows in while the main menu's
 * _Profile_window flag is set, and out while _backToMenu is set. OnGUI draws both windows, and
 * Back_To_MainMenu starts the slide-out and saves the profile.
 */
using UnityEngine;

public class Profile : MonoBehaviour {


	/// <summary>
	/// Length of each slide in seconds. Update divides elapsed time by this to get t, and its end
	/// checks compare t with this same value, so with 1 a slide finishes once t passes 1.
	/// </summary>
	const float duration=1;
	GUISkin _currentSkin;
	Rect _Window_Profile;
	Rect _Window_MyCash;
	Rect _Window_TopPanel;
	
	[HideInInspector]
	public bool _backToMenu;
	public float startTime;
	float startTimeBack;
	public MenuCharInstall menuCharInstall;
	int fontSize;
	int fontSizeHeader;
	Base baseData;
	Rect _topPanel;
	Rect _name;
	float headingInset;
	float iconSize;
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so other code sees null once this component is
	/// destroyed.
	/// </summary>
	public static Profile _profile; 
	/// <summary>
	/// x holds the cash window's width; y holds the x position at which a window that wide ends at
	/// the right screen edge.
	/// </summary>
	private Vector2 _wTopPanel;


	void OnDestroy() {
		_profile = null;
	}

	// Use this for initialization
	void Start () {
		_profile = this;
		_currentSkin=Base.Instance.skin;
		baseData = Base.Instance;

		//create windows
		_wTopPanel.x = Screen.width * Mathf.Lerp (0.35f, 0.25f, Mathf.InverseLerp(1.3f, 1.8f, Camera.main.aspect));
		// The width above is 35% of screen width at aspect 1.3 or less and 25% at 1.8 or more,
		// linear between. For example, aspect 1.55 gives InverseLerp 0.5, so 30%.
		_wTopPanel.y = Screen.width - _wTopPanel.x;
		// The panel height comes from the style's background texture, scaled by the same ratio
		// used for every other size here.
		float heightTop = _currentSkin.GetStyle ("main_menu_top_panel").normal.background.height;
		heightTop *= Base.interfaceRatio;

		// Every window starts off screen: the profile window one screen width to the right, the
		// cash window at x = Screen.width, and the top panel one screen height above. Update later
		// slides them to rest.
		_Window_Profile=new Rect(Screen.width*0.02f+Screen.width,Screen.height*0.2f,Screen.width*0.96f,Screen.height*0.8f);		
		_Window_MyCash=new Rect(Screen.width,0,_wTopPanel.x,heightTop);		
		_Window_TopPanel=new Rect(0,0-Screen.height,Screen.width,heightTop);

		float ratio=Base.interfaceRatio;
				
		// The top panel spans 0 to Screen.width, so this equals the screen width and the money
		// label sits flush right.
		float fullWight = _Window_TopPanel.xMax - _Window_TopPanel.xMin;
		GUIStyle style = _currentSkin.GetStyle ("menu_money");
		float wightMoney = style.normal.background.width*ratio;
		float heightMoney = style.normal.background.height*ratio;		
		float wMoneyBoard = fullWight - wightMoney;
		
		_topPanel = new Rect(wMoneyBoard, 0, wightMoney, heightMoney);		


		style = _currentSkin.GetStyle ("board_name");
		float wName = style.normal.background.width*ratio;
		float hName = style.normal.background.height*ratio;		
		// The name board is centred, then shifted left by 30 scaled pixels.
		float xName = (Screen.width- wName)*0.5f-30*ratio;		
		_name = new Rect(xName, 0 , wName, hName);				

		// The casts truncate. For example, a ratio of 0.5 gives a header size of 55 and a body
		// size of 42 (from 42.5).
		fontSizeHeader = (int)(110f*ratio);
		fontSize = (int)( 85f*Base.interfaceRatio);

		// Both are fractions of the profile window's width. headingInset goes from 0.1 at heights
		// of 480 or less to 0.05 at 600 or more; iconSize goes from 0.07 at 400 to 0.08 at 800.
		headingInset=Mathf.Lerp(0.1f, 0.05f, Mathf.InverseLerp(480, 600f, Screen.height));
		iconSize=Mathf.Lerp(0.07f, 0.08f, Mathf.InverseLerp(400, 800f, Screen.height));
	}


	// Update is called once per frame
	void Update () {


		// t is 0 at startTime. Mathf.SmoothStep clamps t to 0..1, so the windows stay at rest once
		// the slide ends.
		if (Main_menu_start._mainMenu._Profile_window) {
			
			float t=(Time.time-startTime)/duration;
			_Window_Profile.x=Mathf.SmoothStep(Screen.width*0.02f+Screen.width,Screen.width*0.02f , t); 
			
			_Window_MyCash.x=Mathf.SmoothStep(Screen.width,_wTopPanel.y , t);																					
			_Window_TopPanel.y=Mathf.SmoothStep(0-Screen.height,0,t);						
			
			// Status becomes Profile only after the slide, and the Escape check needs that status,
			// so Escape is ignored while the window is still moving in.
			if(t>duration){Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.Profile);}
			
			if(Input.GetKeyDown(KeyCode.Escape)&&Main_menu_start._mainMenu.status==Main_menu_start.Status.Profile){Back_To_MainMenu();}
			
		}

		// This mirrors the slide-in, timed from startTimeBack, and re-enables the main menu on
		// every frame it runs. After the slide the flag clears and the windows stay off screen.
		if (_backToMenu) {
			Main_menu_start._mainMenu.enabled=true;
			Main_menu_start._mainMenu._toMenu=true;
			float t=(Time.time-startTimeBack)/duration;
			
			_Window_Profile.x=Mathf.SmoothStep(Screen.width*0.02f,Screen.width*0.02f+Screen.width , t); 
			_Window_MyCash.x=Mathf.SmoothStep(_wTopPanel.y,Screen.width , t);																					
			_Window_TopPanel.y=Mathf.SmoothStep(0,0-Screen.height,t);												

			if(t<duration){Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.None);}else{_backToMenu=false;}						
			
		}
		// refusalFade is set to 0 when a purchase fails and eases back toward 1 by 1% of the gap
		// per frame, snapping to 1 above 0.97. The rate depends on frame rate, not time.
		if (refusalFade<1.0f) {
			refusalFade=Mathf.Lerp(refusalFade,1f, 0.01f);
			if(refusalFade>0.97f){refusalFade=1;}				
		}
		
	}
		float refusalFade=1;	

	void OnGUI () {
	
		GUI.skin = _currentSkin;
			
		// Window IDs 25 and 10 keep the two windows apart. The top panel uses its own background
		// style; the profile window uses the skin's default window style.
		GUI.Window(25,_Window_TopPanel,WindowTopPanel, string.Empty,_currentSkin.GetStyle ("main_menu_top_panel"));	
		GUI.Window(10,_Window_Profile,WindowProfile,string.Empty);
		
	}
	void WindowTopPanel(int windowID){

		// "N0" adds group separators and drops decimals, so 12345 shows as "$12,345" in an en-US
		// culture.
		GUI.Label (_topPanel, "$" + Base.profile.money.ToString ("N0"), _currentSkin.GetStyle("menu_money"));
		
		// This changes the shared style object of the skin, so any other use of "board_name" also
		// gets this font size.
		_currentSkin.GetStyle ("board_name").fontSize=fontSizeHeader;
		GUI.Label (_name, Base.texts [11], _currentSkin.GetStyle ("board_name"));		
		
		GUIStyle style = _currentSkin.GetStyle ("Back_Button");
		float width = style.normal.background.width;
		float height = style.normal.background.height;
		
		if (GUI.Button (new Rect (0, 0, width*Base.interfaceRatio, height*Base.interfaceRatio), string.Empty, style)) {
						
			Back_To_MainMenu();			
		}

	}	
	
	void WindowProfile(int windowID){

		
		
		// Every rect below is a fraction of the window's own width or height, relative to the
		// window.
		float xWindow=_Window_Profile.xMax-_Window_Profile.xMin;
		float yWindow=_Window_Profile.yMax-_Window_Profile.yMin;
		
		GUI.skin.GetStyle("Profile PropetyName").fontSize=fontSize;
		GUI.skin.GetStyle("Profile TargetName").fontSize=fontSize;
		GUI.skin.textField.fontSize=fontSize;
		
		GUI.Label(new Rect(xWindow*0.05f , 				yWindow*0.09f, 		xWindow*0.2f,yWindow*0.10f),Base.texts[8],_currentSkin.GetStyle("Profile PropetyName"));
		// Input is capped at 15 characters and written back to the profile on every GUI pass.
		Base.profile.name=GUI.TextField(new Rect(xWindow*0.3f,yWindow*0.1f,xWindow*0.25f,yWindow*0.10f),Base.profile.name,15);
		
		GUI.Label(new Rect(xWindow*0.05f , 				yWindow*0.25f, 		xWindow*0.2f,yWindow*0.10f),Base.texts[9],_currentSkin.GetStyle("Profile PropetyName"));	
		GUI.Box(new Rect(xWindow*0.3f,yWindow*0.17f,xWindow*0.45f,yWindow*0.25f),string.Empty ,_currentSkin.GetStyle("Bar_Back"));
		// Clamping keeps a sliver of the bar visible. For example, a value of 0.3 fills 0.135 of
		// the window width out of the 0.45 full bar.
		float jumpWidth=xWindow*0.45f* Mathf.Clamp(Base.profile.jumpAbility , 0.015f,1);
		GUI.Box(new Rect(xWindow*0.3f,yWindow*0.17f,jumpWidth,yWindow*0.25f),string.Empty ,_currentSkin.GetStyle("Bar_Fill"));
		// Because of the && short-circuit, the plus button is not drawn at all once the value
		// reaches 1.
		if (Base.profile.jumpAbility < 1&&GUI.Button(new Rect(xWindow*0.75f,yWindow*0.25f,yWindow*0.1f,yWindow*0.10f),string.Empty,_currentSkin.GetStyle("Button_Plus"))) {
			// Purchase goes through only when the price does not exceed money; otherwise
			// refusalFade restarts its fade and the second click sound plays.
			if(Base.profile.priceAddJump<=Base.profile.money)
			{				
				Base.profile.jumpAbility+=0.1f;
				// Money is spent at the current price before AddPriceJump runs, so the new price
				// applies only to the next purchase.
				baseData.SpendMoney(Base.profile.priceAddJump);
				baseData.AddPriceJump();	
				Main_menu_start._mainMenu.PlayClick(1);				
			}else{
				refusalFade=0;
				Main_menu_start._mainMenu.PlayClick(2);

			}
		}
		if(Base.profile.jumpAbility < 1)GUI.Label(new Rect(xWindow*0.82f , 				yWindow*0.255f, yWindow*0.10f, 		yWindow*0.10f), "$"+Base.profile.priceAddJump.ToString("N0"), _currentSkin.GetStyle("Profile TargetName"));
		
		
		GUI.Label(new Rect(xWindow*0.05f , 				yWindow*0.43f , 		xWindow*0.2f,yWindow*0.10f),Base.texts[10],_currentSkin.GetStyle("Profile PropetyName"));			
		GUI.Box(new Rect(xWindow*0.3f,yWindow*0.35f,xWindow*0.45f,yWindow*0.25f),string.Empty ,_currentSkin.GetStyle("Bar_Back"));
		// Each trick adds 0.05 of the window width, so 9 tricks fill the full 0.45 bar. The 0.14
		// floor keeps 0 tricks visible at 0.007.
		float DifficultyWidth=xWindow*0.05f* Mathf.Clamp(Base.profile.tricks , 0.14f,9);
		GUI.Box(new Rect(xWindow*0.3f,yWindow*0.35f,DifficultyWidth,yWindow*0.25f),string.Empty ,_currentSkin.GetStyle("Bar_Fill"));		
		if (Base.profile.tricks < 9 && GUI.Button(new Rect(xWindow*0.75f,yWindow*0.43f,yWindow*0.1f,yWindow*0.10f),string.Empty,_currentSkin.GetStyle("Button_Plus"))) {
			if(Base.profile.priceAddTricks<=Base.profile.money)
			{				
				Base.profile.tricks++;				
				baseData.SpendMoney(Base.profile.priceAddTricks);
				baseData.AddPriceTricks();	
				Main_menu_start._mainMenu.PlayClick(1);
			}else{
				refusalFade=0;
				Main_menu_start._mainMenu.PlayClick(2);
			}
		}
		if(Base.profile.tricks<9)GUI.Label(new Rect(xWindow*0.82f , 				yWindow*0.445f, yWindow*0.10f, 		yWindow*0.10f), "$"+Base.profile.priceAddTricks.ToString("N0"), _currentSkin.GetStyle("Profile TargetName"));
		
		
		GUI.backgroundColor=Color.white;	
		GUI.Label(new Rect(xWindow*headingInset , 				yWindow*0.61f ,  		xWindow*0.2f,yWindow*0.10f),		Base.texts[12],	_currentSkin.GetStyle("Profile PropetyName"));	
		// The selected character is drawn opaque and the others at 40% alpha. backgroundColor
		// carries over to later controls, which is why it is reset to white before each group.
		// Choices 0 and 2 share the "Male" style.
		GUI.backgroundColor = Base.profile.currentSkin==0 ? new Color( 1,1,1, 1  ) : new Color( 1,1,1, 0.4f  );
		if(GUI.Button(new Rect(xWindow*0.3f,yWindow*0.57f ,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle("Male"))){			
			Base.profile.currentSkin=0;
			menuCharInstall.SetCurrentSkin_IntoMenu(0);
		}
		GUI.backgroundColor = Base.profile.currentSkin==1 ? new Color( 1,1,1, 1  ) :  new Color( 1,1,1, 0.4f  );	
		if(GUI.Button(new Rect(xWindow*0.4f,yWindow*0.57f ,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle("Famale"))){
			Base.profile.currentSkin=1;
			menuCharInstall.SetCurrentSkin_IntoMenu(1);
		}
		GUI.backgroundColor = Base.profile.currentSkin==2  ? new Color( 1,1,1, 1  ) : new Color( 1,1,1, 0.4f  );
		if(GUI.Button(new Rect(xWindow*0.5f,yWindow*0.57f ,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle("Male"))){
			Base.profile.currentSkin=2;
			menuCharInstall.SetCurrentSkin_IntoMenu(2);
		}
		GUI.backgroundColor = Base.profile.currentSkin==3 ? new Color( 1,1,1, 1  ) : new Color( 1,1,1, 0.4f  );
		if(GUI.Button(new Rect(xWindow*0.6f,yWindow*0.57f ,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle("santa_icon"))){
			Base.profile.currentSkin=3;
			menuCharInstall.SetCurrentSkin_IntoMenu(3);
		}
		
		GUI.Label(new Rect(xWindow*headingInset , 				yWindow*0.79f ,  		xWindow*0.2f,yWindow*0.10f),		Base.texts[93],	_currentSkin.GetStyle("Profile PropetyName"));
		GUI.backgroundColor=Color.white;
		// The first quest icon is always opaque, and icon n (2 to 6) is dimmed while maxQuest is
		// below n. For example, maxQuest 3 shows icons 1 to 3 opaque and 4 to 6 dimmed.
		GUI.Label(new Rect(xWindow*0.3f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[1]));
		GUI.backgroundColor = Base.reloadInfo.maxQuest<2 ? new Color( 1,1,1, 0.4f  ) : Color.white;
		GUI.Label(new Rect(xWindow*0.4f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[2]));
		GUI.backgroundColor = Base.reloadInfo.maxQuest<3 ? new Color( 1,1,1, 0.4f  ) : Color.white;
		GUI.Label(new Rect(xWindow*0.5f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[3]));
		GUI.backgroundColor = Base.reloadInfo.maxQuest<4 ? new Color( 1,1,1, 0.4f  ) : Color.white;
		GUI.Label(new Rect(xWindow*0.6f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[4]));
		GUI.backgroundColor = Base.reloadInfo.maxQuest<5 ? new Color( 1,1,1, 0.4f  ) : Color.white;
		GUI.Label(new Rect(xWindow*0.7f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[5]));
		GUI.backgroundColor = Base.reloadInfo.maxQuest<6 ? new Color( 1,1,1, 0.4f  ) : Color.white;
		GUI.Label(new Rect(xWindow*0.8f,yWindow*0.75f,xWindow*iconSize,xWindow*iconSize),string.Empty,_currentSkin.GetStyle(Base.reloadInfo.questIcons[6]));		

	}

	/// <summary>
	/// Called from the Escape key and from the back button. Clearing _Profile_window stops the
	/// slide-in, and startTimeBack times the slide-out. The main menu's startTime is set to the
	/// same moment. The career is recalculated before the profile is written with
	/// Saver.EncryptBinarySave to Base.fileProfile.
	/// </summary>
	public void Back_To_MainMenu(){
		
		Main_menu_start._mainMenu._Profile_window=false;
		Main_menu_start._mainMenu._window2_ToMenu_allGroup=true;
		startTimeBack=Time.time;
		startTime=Time.time;
		Main_menu_start._mainMenu.startTime=Time.time;
		_backToMenu=true;
		Main_menu_start._mainMenu.CareerCalculate();	
		Saver.EncryptBinarySave<Base.MainData>(Base.profile,Base.fileProfile);
	}

}
