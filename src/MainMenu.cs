/*
 * Runs the main menu with Unity's immediate-mode GUI. Start reads the saved difficulty, level,
 * control scheme, messages flag and character model from PlayerPrefs, then picks the textures,
 * texts and scene name that the SplashScreen component will load. Each OnGUI call runs the current
 * corner-button drawer through the drawButtons delegate, then draws the logo, the Play button and
 * the settings submenu chosen by settings. Choices live only in fields until Play writes them back
 * to PlayerPrefs. Pressed-button textures are swapped back by methods that Invoke schedules by
 * name.
 */
using UnityEngine;
using System.IO;

public class MainMenu : MonoBehaviour
{
	private SplashScreen splashScreen;                    
	/// <summary>
	/// OnGUI calls whichever drawer this holds. It is either the standard corner buttons or the
	/// help overlay, which switches itself back to the standard drawer once its fade ends.
	/// </summary>
	private delegate void ButtonsDrawer();
	private ButtonsDrawer drawButtons;
	private AsyncOperation @async;   
	private bool gameExit;	//Флаг закрытия игры
	
	/// <summary>
	/// Volume scale passed to every PlayOneShot click in this menu.
	/// </summary>
	private float GUI_SOUNDS_VOLUME = 0.4f;  
	/// <summary>
	/// Once Play has been pressed this stays false, so later Play clicks are ignored.
	/// </summary>
	private bool canTauchPlay = true;
	private AudioClip click1;                            //Звук при выборе пункта в меню
	private AudioClip click2;                            //Звук при выборе пункта в меню
	
	private int settings;                                //Тип отображаемого подменю
	private int resWidth;									//Ширина screenshot
	private int resHeight;									//Высота screenshot
	private bool messages;                               //Вывод посообщений при очках, хитах, ...
	/// <summary>
	/// Set in Start when the screen is narrower than 1200 pixels. It selects the compact layout,
	/// the one-word difficulty texts and the short score text.
	/// </summary>
	private bool shortFormat; 
	/// <summary>
	/// Interpolation factors for Mathf.Lerp sizes. Lerp clamps them to 0..1, so a 1280-wide screen
	/// gives (1280-800)/480 = 1 and the largest widths, while 800 or less gives the smallest.
	/// </summary>
	private float coffHeight;
	private float coffWidth;
	
	private float heightSegment;						//Высота сегмента 1/7 в котором находятся все кнопки
	private float complexityBoxHeight;									//Отведенная высота под текст для компл.
	private float complexityBoxWidth;									//Отведенная ширина под текст для компл.
	
	//Настройки household
	private string model;
	private SkinnedMeshRenderer model_0_body;				//Skinned mesh модель тело мужской
	private SkinnedMeshRenderer model_0_board;				//Skinned mesh модель доска мужская
	private SkinnedMeshRenderer model_1_body;				//Skinned mesh модель тело женской
	private SkinnedMeshRenderer model_1_board;				//Skinned mesh модель доска женской
	
	/// <summary>
	/// Difficulty index 0, 1 or 2. It is saved under "Complexity", and any value other than 0 or 1
	/// is treated as the top level in Start.
	/// </summary>
	private int complexityBar;
    private string levelText;
	/// <summary>
	/// Index into flankStrings and the level toolbar. Index 0 is the tutorial, and 1..3 load scenes
	/// "flank1".."flank3".
	/// </summary>
	private int flankBar;
	/// <summary>
	/// Index 0 shows the joystick textures and any other value shows the accelerator textures.
	/// </summary>
	private int controlsBar;
	
	//Меню
	public Texture logo;					//Текстура логотипа
	public Texture playNow_up;				//Кнопка начало игры состояние 1
	public Texture playNow_down;				//Кнопка начало игры состояние 2
	private Texture playNow;
	public Texture exit_up;				//Текстура выхода из игры состояние 1
	public Texture exit_down;				//Текстура выхода из игры состояние 2
	private Texture exit;
	public Texture sett_up;				//Текстура вызова настроек состояние 1
    public Texture sett_down;				//Текстура вызова настроек состояние 2
	private Texture sett;
	public Texture[] beginer;				//текстуры начинающего
	public Texture[] medium;				//текстуры опытного
	public Texture[] extrim;				//текстуры экстремального
	/// <summary>
	/// Holds one of beginer, medium or extrim, and the difficulty toolbar draws from it. It is
	/// swapped whenever the selection changes, so the images follow the chosen level.
	/// </summary>
	private Texture[] complexity;
	public Texture[] accelerator;			//текстуры gas/break управления
	public Texture[] joystick;				//текстуры стик управления
	private Texture[] controls;
    private GameObject menuMan;				//Объект кантузеного
	private GUIStyle empty;
	private GUISkin current;
    /// <summary>
    /// Built once in Start by SetScoreString and not rebuilt afterwards.
    /// </summary>
    private string bestScore;
	private string beginnerText = 	"Beginner. Speed can't exceed 20 km/h. Errors of management are ignored and falling can't be. Recommended fans of quiet descent.";
	private string advancedText = 	"Advanced. Speed of descent can't exceed 35 km/h. Use cant turns for decrease in speed. Landing errors are considered and protect the head!";
    private string profyText 	= 	"Professional freerider. Speed is not limited, constant cant turns is necessary for control of velocity! Smallest mistakes entail crash.";
	private string beginnerTextLow = 	"Beginner";
	private string advancedTextLow = 	"Advanced";
    private string profyTextLow = 	"Professional";
	
	private string[] flankStrings = new string[] {"Tutorial", "Alaska", "Japan", "Europa"};
	/// <summary>
	/// Saved tutorial step. A value of 3 loads "Tutorial1", 4 loads "Tutorial2", and anything else
	/// loads "Tutorial0".
	/// </summary>
	private int tutorial = 1;
	/// <summary>
	/// Number of launches on which the help overlay has been shown. It stops growing at 4.
	/// </summary>
	private int menuHelp;
	private Texture arrowVertical;
	private Texture arrowHorizontal;
	private Texture button_glow;
	private Texture sett_word;
	/// <summary>
	/// Opacity of the help overlay. It falls from 1 toward 0 in DrawButtons_Help.
	/// </summary>
	private float alpha = 1;

	//Подготовка
	private void Start ()
	{
		drawButtons = DrawButtons_Standart;
		// currentResolution.height is an int, so this divides as integers: 1080 gives 108 and 1085
		// also gives 108.
		heightSegment = Screen.currentResolution.height/10;
		// Height left below the difficulty box's top edge at heightSegment*5.8, less a 15-pixel
		// margin. For a height of 1080: 1080 - 626.4 - 15 = 438.6.
		complexityBoxHeight = Screen.currentResolution.height-heightSegment*5.8f-15;
		// A taller box gives a narrower one. With 438.6 the factor 1.46 clamps to 1, giving 600.
		// With a height of 600 the box is 237 tall, the factor is 0.79, and the width is about
		// 789.
		complexityBoxWidth = Mathf.Lerp(1500, 600, complexityBoxHeight/300);
		splashScreen = GetComponent<SplashScreen>();
		Screen.lockCursor = false;
		//Загружаем звуки
		click1 = Resources.Load("Sounds/GUI/button1") as AudioClip;
		click2 = Resources.Load("Sounds/GUI/button2") as AudioClip;
		//Стиль поля
		empty = new GUIStyle();
		//Загрузка стиля G_U_I
		current = Resources.Load ("GUIskins/General_GUI_Skin") as GUISkin;
		// The subtraction is done in int before the float division.
		coffWidth = (Screen.currentResolution.width - 800)/480f;
		coffHeight = (Screen.currentResolution.height - 442)/310f;
		
		if(Screen.currentResolution.width < 1200)
		{
			shortFormat = true;
		}
		// Must come after shortFormat is set, because the score text depends on it.
		bestScore = SetScoreString();
		//Задаем потребности комболокса Complexity в начальное положение
		complexityBar = PlayerPrefs.GetInt ("Complexity", 0);
		// levelText and complexity have to match the saved index before the first OnGUI call, or
		// the toolbar would show the wrong image set.
		if(complexityBar == 0)
		{
			levelText = shortFormat ? beginnerTextLow : beginnerText;
			complexity = beginer;
		}
		else if(complexityBar == 1)
		{
			levelText = shortFormat ? advancedTextLow : advancedText;
			complexity = medium;
		}
		else
		{
			levelText = shortFormat ? profyTextLow : profyText;
			complexity = extrim;
		}
		
		//Задаем потребности комболокса Flank в начальное положение
		flankBar = PlayerPrefs.GetInt ("flank", 0);
		
		
		//Задаем потребности комболокса Controls в начальное положение
		controlsBar = PlayerPrefs.GetInt ("Controls", 0);
		
		tutorial = PlayerPrefs.GetInt ("tutorial", 1);
		
		// The tutorial step is only clamped to 1..4 when the tutorial level is the one selected.
		if(flankBar == 0)
		{
			if(tutorial < 1 || tutorial > 4)
			{
				tutorial = 1;
			}

			if(tutorial == 3)
			{
				splashScreen.levelToLoad = "Tutorial1";
			}
			else if(tutorial == 4)
			{
				splashScreen.levelToLoad = "Tutorial2";
			}
			else
			{
				splashScreen.levelToLoad = "Tutorial0";
			}
		}
		else if(flankBar == 1)
		{
			splashScreen.levelToLoad = "flank1";
		}
		else if(flankBar == 2)
		{
			splashScreen.levelToLoad = "flank2";
		}
		else
		{
			splashScreen.levelToLoad = "flank3";
		}
		//Help
		menuHelp = PlayerPrefs.GetInt("menuHelp", 0);
		// The help overlay appears on the first four launches whose saved level is not the
		// tutorial. The counter is saved at once, so a stored 3 becomes 4 and shows the overlay
		// one last time.
		if(menuHelp < 4 && flankBar > 0)
		{
			menuHelp++;
			PlayerPrefs.SetInt("menuHelp", menuHelp);
			drawButtons = DrawButtons_Help;
			// These textures are loaded only here, and only DrawButtons_Help uses them.
			arrowVertical = Resources.Load("Textures/Main_menu_help/Arrow_vertical") as Texture;
			arrowHorizontal = Resources.Load("Textures/Main_menu_help/Arrow_horizont") as Texture;
			button_glow = Resources.Load("Textures/Main_menu_help/Menu_glow") as Texture;
			sett_word = Resources.Load("Textures/Main_menu_help/Settings_help") as Texture;
		}
		
		if(controlsBar == 0)
		{
			controls = joystick;
		}
		else
		{
			controls = accelerator;
		}
        //Сброс текстурок
		playNow = playNow_up;
		exit = exit_up;
		sett = sett_up;

		// Stored as 1 for on and 0 for off, as Options and the level read it; a missing key means
		// messages are shown. The Play handler writes the same encoding.
		messages = PlayerPrefs.GetInt("messages", 1) == 0 ? false : true;
		
		// Expects an object tagged Player with four children under these exact names.
		menuMan = GameObject.FindWithTag("Player");
		model_0_board = menuMan.transform.Find("board_man").GetComponent<SkinnedMeshRenderer>();
		model_0_body = menuMan.transform.Find("body_men").GetComponent<SkinnedMeshRenderer>();
		model_1_board = menuMan.transform.Find("board_woman").GetComponent<SkinnedMeshRenderer>();
		model_1_body = menuMan.transform.Find("body_woman").GetComponent<SkinnedMeshRenderer>();
		
		// Only the default value shows the first mesh pair. Any other string shows the second
		// pair.
		model = PlayerPrefs.GetString("model", "Jackson");
		
		if(model == "Jackson")
		{
			model_0_board.enabled = true;
			model_0_body.enabled = true;
			model_1_board.enabled = false;
			model_1_body.enabled = false;
		}
		else
		{
			model_0_board.enabled = false;
			model_0_body.enabled = false;
			model_1_board.enabled = true;
			model_1_body.enabled = true;
		}
		
		//Таблицы разрешения для телефонов
		if(Application.platform == RuntimePlatform.Android)
		{
			QualitySettings.SetQualityLevel(0, true);
			QualitySettings.masterTextureLimit = 0;
		}
		else
		{
			QualitySettings.SetQualityLevel(3, true);
		}
	}

	private void Update()
	{
		// The M key toggles the displayed character, just like a settings action would.
		if(Input.GetKeyDown(KeyCode.M))
		{
			Change_Character ();
		}
	}

	private void OnGUI ()
	{
		// Once exit has started nothing is drawn, so no button can be clicked during the 0.1
		// seconds before the game quits.
		if (gameExit)	//Если закрытие активизировано то всплываем
			return;
		
		GUI.skin = current;	//Подключаем cкин
		GUI.color = Color.white;
		drawButtons ();
		
		// The help drawer lowers GUI.color alpha. Without this reset the logo, Play button and
		// submenus would fade along with the overlay.
		GUI.color = Color.white;
		//Отрисовка логотипа
		//					X    Y    W    H строго по размеру картинки
		GUI.Label(new Rect(10,0, (int)Mathf.Lerp(600,800, coffWidth), (int)Mathf.Lerp(170,200, coffHeight)), logo);
		//Отрисовка кнопок		X    Y                   W    H	
        if (GUI.Button (new Rect(40,heightSegment*1.3f,300,150), playNow, empty) && canTauchPlay)
        {
            // Shows the pressed texture. SetUp_PlayNow restores it 0.2 seconds later.
            playNow = playNow_down;
            GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
            // The splash starts with whatever levelToLoad the level selection last set. The
            // choices are then written so the loaded level can read them.
            splashScreen.StartSplash();
            try
            {
                PlayerPrefs.SetInt("Complexity", complexityBar);
				PlayerPrefs.SetInt("flank", flankBar);
                PlayerPrefs.SetInt("Controls", controlsBar);
                PlayerPrefs.SetInt("messages", (messages==true ? 1: 0));
                PlayerPrefs.SetString("model", model);
                PlayerPrefs.Save();
            }
            catch (PlayerPrefsException error)
            {
                Debug.LogError(error.Message);
            }
			
            // Never reset in this component, so the splash can only be started once.
            canTauchPlay = false;
            Invoke("SetUp_PlayNow", 0.2f);
        }
        
        // settings picks the submenu. SetUp_Settings_begin cycles it through 0..3, so case 4 is
        // drawn only if something else sets settings to 4.
        switch (settings)	//Подменю типов отображения подменю
        {
            //1)Карта и уровень сложности
            case 0:
                //Сохраняем прошлую позицию
                int tmpFlank = flankBar;
                //Проверка на установку нового элемента в комболоксе flankBar
				if(!shortFormat)
					flankBar = GUI.SelectionGrid(new Rect(30,heightSegment*3,400,170), flankBar, flankStrings, 2);
				else
				{
					flankBar = GUI.SelectionGrid(new Rect(10,heightSegment*3.5f,(int)Mathf.Lerp(350,400, coffWidth),(int)Mathf.Lerp(120,170, coffHeight)), flankBar, flankStrings, 2);
				}
                // The scene name and click sound change only when the selection actually changes.
                // Choosing the tutorial again uses the in-memory tutorial step.
                if(tmpFlank != flankBar && flankBar == 0)
				{
					if(tutorial == 3)
					{
						splashScreen.levelToLoad = "Tutorial1";
					}
					else if(tutorial == 4)
					{
						splashScreen.levelToLoad = "Tutorial2";
					}
					else
					{
						splashScreen.levelToLoad = "Tutorial0";
					}
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if(tmpFlank != flankBar && flankBar == 1)
				{
					splashScreen.levelToLoad = "flank1";
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if(tmpFlank != flankBar && flankBar == 2)
				{
					splashScreen.levelToLoad = "flank2";
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if(tmpFlank != flankBar && flankBar == 3)
				{
					splashScreen.levelToLoad = "flank3";
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                break;
            //2)Уровень сложности
            case 1:
                //Сохраняем прошлую позицию
                int tmpComplex = complexityBar;
                //Проверка на установку нового элемента в комболоксе complexityBar
				if(!shortFormat)
					complexityBar = GUI.Toolbar (new Rect(50 ,heightSegment*3.2f, 500, 300), complexityBar, complexity, empty);
				else
				{
					complexityBar = GUI.Toolbar (new Rect(10 ,heightSegment*5f, (int)Mathf.Lerp(400,500, coffWidth), (int)Mathf.Lerp(200,300, coffHeight)), complexityBar, complexity, empty);
				}
                // Swapping complexity changes the toolbar's images on the next call, so the
                // highlighted set matches the new level.
                if(tmpComplex != complexityBar && complexityBar == 0)
				{
					levelText = shortFormat ? beginnerTextLow : beginnerText;
					complexity = beginer;
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if(tmpComplex != complexityBar && complexityBar == 1)
				{
					levelText = shortFormat ? advancedTextLow : advancedText;
					complexity = medium;
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if(tmpComplex != complexityBar && complexityBar == 2)
				{
					levelText = shortFormat ? profyTextLow : profyText;
					complexity = extrim;
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
				if(!shortFormat)
				{
					// The label sits 60 pixels inside the box on each side, so it is 120 narrower
					// and shorter.
					GUI.Box(new Rect(10, heightSegment*5.8f, complexityBoxWidth, complexityBoxHeight), string.Empty);
                	GUI.Label(new Rect(70, heightSegment*5.8f+60, complexityBoxWidth-120, complexityBoxHeight-120), levelText);
				}
				else
				{
					GUI.Label(new Rect(50, Screen.height-50, 200, 90), levelText);
				}
                break;
            //3)Управление и сообщения игры
            case 2:
                //Сохраняем прошлую позицию
                int tmpControl = controlsBar;
                //Проверка на установку нового элемента в комболоксе controlsBar
				float coff = 50;
				if(shortFormat)
					coff = 10;
                // Uses the same compact-aware sizing as the difficulty toolbar. Only the left
                // offset differs between layouts.
                controlsBar = GUI.Toolbar(new Rect(coff, heightSegment*3.8f, (int)Mathf.Lerp(400,500, coffWidth), (int)Mathf.Lerp(200,300, coffHeight)), controlsBar, controls, empty);
                if (tmpControl != controlsBar && controlsBar == 0)
				{
					controls = joystick;
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                else if (tmpControl != controlsBar && controlsBar == 1)
				{
					controls = accelerator;
					GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
				}
                //Проверка на установку нового элемента в переключателе сообщений
                bool tmpMes = messages;
                messages = GUI.Toggle(new Rect(40, heightSegment*8.3f, 140, 40), messages, "Game messages");
                if (tmpMes != messages)
				{
					// The messages toggle uses the second click sound, unlike the other controls.
					GetComponent<AudioSource>().PlayOneShot (click2, GUI_SOUNDS_VOLUME);
				}
                break;
            //4)Данные household
            case 3:
				if(!shortFormat)
				{
                	GUI.Box(new Rect(10, heightSegment*4.2f, 500, (int)Mathf.Lerp(200,360, coffHeight)), string.Empty);
                	GUI.Label(new Rect(70, heightSegment*4.2f+60, 450, 340), bestScore);
				}
				else
				{
					GUI.Label(new Rect(50, Screen.height-100, 400, 90), bestScore);
				}
				float yCoord = heightSegment*3.2f;
				if(shortFormat)
					yCoord = heightSegment*5f;
                // DeleteAll wipes every saved key, including scores and the help counter. Level,
                // controls, messages and model stay in fields and are written back if Play is
                // pressed.
                if (GUI.Button(new Rect(10, yCoord, 350, 60), "Clear all saved"))
                {
                    PlayerPrefs.DeleteAll();
					tutorial = 0;
					splashScreen.levelToLoad = "Tutorial0";
                    resHeight = 900;            //Очищаем разрешение app screen
                    resWidth = 1200;
                    complexityBar = 0;     //Очищаем до начала первого уровня
                    GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
					// Only files directly inside this folder are deleted. A missing folder makes
					// Directory.GetFiles throw DirectoryNotFoundException, an IOException subtype,
					// so its message is shown through the catch below.
					string photoDirectory =  string.Format("{0}/Photos", Application.persistentDataPath);
                    try
                    {
                        //Очистка всех сохраненных скриншотов
                        string[] fileList = Directory.GetFiles(photoDirectory, "*.*");
                        foreach (string file in fileList)
                        {
                            File.Delete(file);
                        }
                    }
                    catch (IOException ex)
                    {
                        CursorController.cursorController.StartMessageTimer(ex.Message, CursorController.cursorController.COLOR_ALARM);
                    }
                }
                break;
			case 4:
				if(!shortFormat)
				{
					float coordY = heightSegment*3.4f;
					GUI.Label(new Rect(80,coordY,350,600/10), "Set photos resolution");
					// The float slider value is truncated to int on every call. The full layout
					// allows 300..1000 height and 300..1500 width, while the compact one allows
					// 480..768 and 640..1024.
					resHeight = (int)GUI.HorizontalSlider(new Rect(30, coordY+70, 400, 30), resHeight, 300, 1000);
	                GUI.Label(new Rect(250, coordY+110, 350, 600/10), "Height " + " " + resHeight);
	                resWidth = (int)GUI.HorizontalSlider(new Rect(30, coordY+180, 400, 30), resWidth, 300, 1500);
	                GUI.Label (new Rect(250, coordY+220, 350, 600/10), "Width " + " " + resWidth);
				}
				else
				{
					GUI.Label (new Rect(80,Screen.height-240,350,600/10), "Set photos resolution");
					resHeight = (int)GUI.HorizontalSlider(new Rect(30, Screen.height-180, (int)Mathf.Lerp(350,400, coffWidth), 30), resHeight, 480, 768);
	                GUI.Label(new Rect(250, Screen.height-150, 350, 600/10), "Height " + " " + resHeight);
	                resWidth = (int)GUI.HorizontalSlider(new Rect(30, Screen.height-90, (int)Mathf.Lerp(350,400, coffWidth), 30), resWidth, 640, 1024);
	                GUI.Label (new Rect(250, Screen.height-60, 350, 600/10), "Width " + " " + resWidth);
				}
				break;
        }
	}

	private void DrawButtons_Standart()
	{
        // The standard drawer only ever steps the submenu forward.
        if (GUI.Button (new Rect(Screen.width-120, 20, 100, 100), sett, empty)) SetUp_Settings_begin ("right");
        if (GUI.Button (new Rect(Screen.width-120, Screen.height-120, 100, 100), exit, empty))
        {
            // Set first so OnGUI stops drawing. The click sound can still start before Exit_Game
            // quits 0.1 seconds later.
            gameExit = true;
            Destroy (menuMan);
            // Expects root objects named Back and Main_menu_particle to exist.
            GameObject back = GameObject.Find("/Back");
            back.renderer.enabled = false;
            GameObject par = GameObject.Find("/Main_menu_particle");
            par.SetActive(false);
            exit = exit_down;
            GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
            Invoke("Exit_Game", 0.1f);
        }
	}

	private void DrawButtons_Help()
	{
        if (GUI.Button (new Rect(Screen.width-120, 20, 100, 100), sett, empty)) SetUp_Settings_begin ("right");
        if (GUI.Button (new Rect(Screen.width-120, Screen.height-120, 100, 100), exit, empty))
        {
            gameExit = true;
            Destroy (menuMan);
            GameObject back = GameObject.Find("/Back");
            back.renderer.enabled = false;
            GameObject par = GameObject.Find("/Main_menu_particle");
            par.SetActive(false);
            exit = exit_down;
            GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
            Invoke("Exit_Game", 0.1f);
        }
		// The arrows span two thirds of the screen's width or height, centred on that axis.
		float maxSizeX = Screen.width/1.5f;
		float maxSizeY = Screen.height/1.5f;
		Color c = GUI.color;
		// Index 3 of a Color is alpha, so only the overlay's opacity changes.
		c[3] = alpha;
		GUI.color = c;
		GUI.DrawTexture (new Rect(Screen.width/2-maxSizeX/2, Screen.height-200, maxSizeX, 150f), arrowHorizontal, ScaleMode.StretchToFill, true, 10.0F);
		GUI.DrawTexture (new Rect(Screen.width-200, Screen.height/2-maxSizeY/2, 150, maxSizeY), arrowVertical, ScaleMode.StretchToFill, true, 10.0F);
		GUI.DrawTexture (new Rect(Screen.width-150, -10, 160, 160), button_glow, ScaleMode.StretchToFill, true, 10.0F);
		GUI.DrawTexture (new Rect(Screen.width-260, 0, 160, 50), sett_word, ScaleMode.StretchToFill, true, 10.0F);
		GUI.DrawTexture (new Rect(Screen.width-150, Screen.height-150, 160, 160), button_glow, ScaleMode.StretchToFill, true, 10.0F);
		// If called once per frame, alpha falls from 1 to 0.01 in about 9.9 seconds. Extra GUI
		// events in a frame shorten this.
		alpha = Mathf.MoveTowards(alpha, 0, Time.deltaTime*0.1f);
		if(alpha <= 0.01f)
		{
			// Takes effect on the next OnGUI call. The help textures stay loaded.
			drawButtons = DrawButtons_Standart;
		}
	}
	
	private void Exit_Game() {Application.Quit();}
	
	/// <summary>
	/// Disabling the component stops both its OnGUI and Update calls.
	/// </summary>
	public void MenuOff() {enabled = false;}
	
    //Сбросить текстуру кнопки играть на обычную цвета
	private void SetUp_PlayNow() {playNow = playNow_up;}
	//Установить выбор подменю
	private void SetUp_Settings_begin(string direction)
	{
		// Any direction other than "right" counts as a step backward.
		GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
		sett = sett_down;
		// Any direction other than "right" steps backward. Wrapping keeps settings within 0..3.
		if(direction == "right") settings++;
		else settings--;
		if(settings > 3) settings = 0;
		else if(settings < 0) settings = 3;
		// Restores the unpressed settings texture 0.2 seconds later.
		Invoke ("SetUp_Settings", 0.2f);
	}

	/// <summary>
	/// The swapped model is only saved when Play is pressed.
	/// </summary>
	private void Change_Character()
	{
		GetComponent<AudioSource>().PlayOneShot (click1, GUI_SOUNDS_VOLUME);
		if(model == "Jackson")
		{
			model = "Jessie";
			model_0_board.enabled = false;
			model_0_body.enabled = false;
			model_1_board.enabled = true;
			model_1_body.enabled = true;
		}
		else
		{
			model = "Jackson";
			model_0_board.enabled = true;
			model_0_body.enabled = true;
			model_1_board.enabled = false;
			model_1_body.enabled = false;
		}
		// Schedules the same settings-texture reset used by the settings button.
		Invoke ("SetUp_Settings", 0.2f);
	}

	//Изменить графическое отображние меню setting
	private void SetUp_Settings() {sett = sett_up;}
	
	// Если есть сохраненные очки во время кома (или сколько там) то строка приобретает соответстиве значение, иначе "Best score", "Fly percent", "Rotate percent", "Best score"
	private string SetScoreString()
	{
        // The presence of the "flankTime" key alone decides whether any values are shown. Without
        // it only the labels are returned.
        if(!PlayerPrefs.HasKey("flankTime"))
		{
			if(!shortFormat)
            	return "Best time:\nAll flying time:\nBest flying time:\nAll rotate time:\nBest rotate time:\nTook time bonuses:\nBest score:";
			else
				return "Best time:";
		}
        float flankTime = 0;
        float flyTime = 0;
        float onceFlyTime = 0;
        float rotateTime = 0;
        float onceRotateTime = 0;
        float formulaScore = 0;
        int timeBonus = 0;
        try
        {
            flankTime = PlayerPrefs.GetFloat("flankTime", 0);
            flyTime = PlayerPrefs.GetFloat("timeFly", 0);
            onceFlyTime = PlayerPrefs.GetFloat("onceTimeFly", 0);
            rotateTime = PlayerPrefs.GetFloat("timeTurn", 0);
            onceRotateTime = PlayerPrefs.GetFloat("onceTimeTurn");
            timeBonus = PlayerPrefs.GetInt("bonuses", 0);
            formulaScore = PlayerPrefs.GetFloat("formula", 0);
        }
        catch (PlayerPrefsException error)
        {
            Debug.LogError(error.Message);
        }
        // The cast binds before the division, so fractions are dropped: 125.7 becomes 125, which
        // is 2 minutes and 5 seconds and formats as "02:05". Values of 100 minutes or more print
        // extra digits, such as "100:00".
        int tmpMin = (int)flankTime / 60;
        int tmpSec = (int)flankTime % 60;
        string flankTimeChar = string.Format("{0:00}:{1:00}", tmpMin, tmpSec);
        tmpMin = (int)flyTime / 60;
        tmpSec = (int)flyTime % 60;
        string flyTimeChar = string.Format("{0:00}:{1:00}", tmpMin, tmpSec);
        tmpMin = (int)onceFlyTime / 60;
        tmpSec = (int)onceFlyTime % 60;
        string onceFlyTimeChar = string.Format("{0:00}:{1:00}", tmpMin, tmpSec);
        tmpMin = (int)rotateTime / 60;
        tmpSec = (int)rotateTime % 60;
        string rotateTimeChar = string.Format("{0:00}:{1:00}", tmpMin, tmpSec);
        tmpMin = (int)onceRotateTime / 60;
        tmpSec = (int)onceRotateTime % 60;
        string onceRotateTimeChar = string.Format("{0:00}:{1:00}", tmpMin, tmpSec);
		string bestScore;
		if(!shortFormat)
		{
	        bestScore = "Best time:  " + flankTimeChar +
	                                    "\nAll flying time:  " + flyTimeChar +
	                                    "\nBest flying time:  " + onceFlyTimeChar +
	                                    "\nAll rotate time:  " + rotateTimeChar +
	                                    "\nBest rotate time:  " + onceRotateTimeChar +
	                                    "\nTook time bonuses:  " + timeBonus +
	                                    "\nBest score:  " + formulaScore;
		}
		else
		{
			 // The compact layout shows only the formula score.
			 bestScore = "Best score:  " + formulaScore;
		}

        return bestScore;
	}
}
