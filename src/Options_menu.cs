/*
 * Runs the options and help screens of the main menu with Unity's immediate-mode GUI. Update
 * slides the two windows and the top panel in from off-screen while Main_menu_start's window flags
 * are set, and out again after a back action, timing every slide from the shared startTime. OnGUI
 * redraws all three windows each frame at their current rectangles. The options window is one wide
 * scroll view holding four pages, and choosing a page icon eases the horizontal scroll to that
 * page. Settings loads values from PlayerPrefs at Start; toggles are written as soon as they
 * change, while sliders, controls and language are written by SaveParameters when leaving options.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System;

public class Options_menu : MonoBehaviour {
    /// <summary>
    /// Fetched from Base.Instance in Start and assigned to GUI.skin at the top of every OnGUI, so
    /// the style lookups and font-size writes below all go to this one shared skin.
    /// </summary>
    GUISkin _curentSkin;

    /// <summary>
    /// Screen-pixel rectangles: Update moves the two window rects and the top panel, while
    /// _topPanel and _name place the money and title labels inside the top panel.
    /// </summary>
    Rect _Window_bloc_options, _Window_bloc_help, _Window_TopPanel,
        _topPanel, _name;
    /// <summary>
    /// A slide takes one second from startTime; a page scroll reaches its target three seconds
    /// after startTimeScroll.
    /// </summary>
    const float duration = 1.0F, durationScroll = 3f;

    /// <summary>
    /// Set by the back methods and cleared by Update when the slide-out ends; while set, Update
    /// animates the matching window off-screen.
    /// </summary>
    [HideInInspector]
    public bool _BackToMenu_options, _BackToMenu_help;
    public Texture _VideoIcon, _LangIcon, _ControllerIcon, _SoundIcon;

    /// <summary>
    /// Which page icon is highlighted; the icon buttons leave exactly one set, and the video page
    /// starts selected.
    /// </summary>
    bool _Video = true, _Controller, _Lang, _Audio;

    #region __________Options variables__________

    bool _easyHUD,
        _postEffects;
    /// <summary>
    /// Graphics quality level 0..3 as read from the slider.
    /// </summary>
    int _quality;

    /// <summary>
    /// Kept as an opposite pair; SaveParameters stores only _langRUS, as 0 for Russian and 1
    /// otherwise.
    /// </summary>
    bool _langRUS, _langENG;

    float _sensibility;

    bool _messages;
    /// <summary>
    /// True means audio plays: Settings and CheckTogglsChangeSign set audio.mute to its negation.
    /// </summary>
    bool _muteSound;
    float _musicVolume,
        _soundEffects;

    [HideInInspector]
    public int _controls;

    /// <summary>
    /// Only x is used; Update drives it toward _newPosX, which is a page index times the page
    /// width.
    /// </summary>
    Vector2 scrollOptionsPosition = Vector2.zero;
    float _newPosX;
    /// <summary>
    /// Snapshot of the four toggles in the order easy HUD, post effects, messages, sound;
    /// CheckTogglsChangeSign compares the live fields against it to detect a click.
    /// </summary>
    readonly bool[] toggls = new bool[4];
    #endregion

    /// <summary>
    /// Time the current slide-in or slide-out began; public, and reset by both back methods.
    /// </summary>
    public float startTime;
    float startTimeScroll;
    int fontSize;
    int fontSize_help;
    int fontSizeHeader;

    /// <summary>
    /// Layout sizes and factors computed once in GUIParameters from the screen size and camera
    /// aspect.
    /// </summary>
    float _w, _h,
        _wVideo, _hVideo,
        _wController, _hController,
        _wSound, _hSound,
        _iconsY, _toggleSize, _textOffset, _soundLabelDivisor, _rowShift, _soundLabelIndent, _helpTop, _helpViewHeight,
        deltaTouch;

    float _w_help, _h_help;

    float _wLang, _hLang;
    /// <summary>
    /// Title shown in the top panel; a language button sets it to Base.texts[50].
    /// </summary>
    public string _topPanel_name;

    Vector2 scrollHelp = Vector2.zero;
    public string helpText = string.Empty;
    /// <summary>
    /// Content height of the help scroll view, computed by LoadHelpText from the text length.
    /// </summary>
    int helpHeight;

    /// <summary>
    /// Static handle to the live instance, set in Start and cleared in OnDestroy so it does not
    /// keep pointing at a destroyed component.
    /// </summary>
    public static Options_menu _options;

    void OnDestroy()
    {
        _options = null;
    }

    void Start () {
        _options = this;
        _curentSkin = Base.Instance.skin;
        GUIParameters();
        Settings();
    }

    void Update()
	{
        if (Main_menu_start._mainMenu._Options_window)
		{
            // lerp passes 1 after one second and SmoothStep clamps, so the window then stays at 5%
            // of screen width. Half a second in, lerp is 0.5 and the window sits midway between
            // 1.05 W and 0.05 W.
            float lerp = ((Time.time - startTime) / duration);
            _Window_bloc_options.x = Mathf.SmoothStep(Screen.width * 0.05f + Screen.width, Screen.width * 0.05f, lerp);
            _Window_TopPanel.y = Mathf.SmoothStep(0 - Screen.height, 0f, lerp);

            // Status becomes Options only once the slide has finished, and the Escape check below
            // requires that status.
            if(lerp > 1f)
            {
                Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.Options);
            }

            // The start value is the current scroll x, re-read each frame, so the motion eases
            // toward _newPosX and lands on it once three seconds have passed since the click.
            scrollOptionsPosition.x = Mathf.SmoothStep(scrollOptionsPosition.x, _newPosX, ((Time.time - startTimeScroll) / durationScroll));

            // Runs every frame while options are open, persisting a clicked toggle and pushing the
            // music volume.
            CheckTogglsChangeSign();
            if (Input.GetKeyDown(KeyCode.Escape) && Main_menu_start._mainMenu.status == Main_menu_start.Status.Options)
                Back_To_MainMenu_options();
        }
        
        if(Main_menu_start._mainMenu._Help_window)
		{
            float lerp = ((Time.time - startTime) / duration);
            _Window_bloc_help.x = Mathf.SmoothStep(Screen.width * 0.05f + Screen.width, Screen.width * 0.05f, lerp);
            _Window_TopPanel.y = Mathf.SmoothStep(0 - Screen.height, 0f, lerp);
            
            if(lerp > 1f)
            {
                Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.Help);
            }
            
            // Touch-drag scrolling of the help text only runs while the help window is open.
            TouchLocations();

            if (Input.GetKeyDown(KeyCode.Escape) && Main_menu_start._mainMenu.status == Main_menu_start.Status.Help)
                Back_To_MainMenu_help();
        }
        
        if(_BackToMenu_options)
		{
            // The main menu is re-enabled at once so it can animate back while this window slides
            // out.
            Main_menu_start._mainMenu.enabled = true;
            Main_menu_start._mainMenu._toMenu = true;
            
            float lerp = ((Time.time - startTime) / duration);
            _Window_bloc_options.x = Mathf.SmoothStep(Screen.width * 0.05f, Screen.width * 0.05f + Screen.width, lerp);
            _Window_TopPanel.y = Mathf.SmoothStep(0f, 0 - Screen.height, lerp);
            
            // Status stays None for the whole slide-out, so the Escape paths keyed to Options or
            // Help do nothing during it; the flag clears after one second.
            if (lerp < 1f)
                Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.None);
            else
                _BackToMenu_options = false;
        }

		if(_BackToMenu_help)
		{
            Main_menu_start._mainMenu.enabled = true;
            Main_menu_start._mainMenu._toMenu = true;
            
            float lerp = ((Time.time - startTime) / duration);
            _Window_bloc_help.x = Mathf.SmoothStep(Screen.width * 0.05f, Screen.width * 0.05f + Screen.width, lerp);
            _Window_TopPanel.y = Mathf.SmoothStep(0f, 0 - Screen.height, lerp);
            
            if (lerp < 1f)
                Main_menu_start._mainMenu.SetStatus(Main_menu_start.Status.None);
            else
                _BackToMenu_help = false;
        }
    }
	
	void OnGUI()
	{
        // Assigning the skin here makes GUI.skin inside the window callbacks this same skin.
        GUI.skin = _curentSkin;

        // Both windows are drawn every frame; when inactive they simply sit off-screen to the
        // right.
        _Window_bloc_options = GUI.Window(5, _Window_bloc_options, WindowOptions, string.Empty);
        _Window_bloc_help = GUI.Window(12, _Window_bloc_help, WindowHelp, string.Empty, _curentSkin.GetStyle("General_window"));

        // Its return value is ignored, so only Update positions the top panel.
        GUI.Window(25, _Window_TopPanel, WindowTopPanel,string.Empty, _curentSkin.GetStyle("main_menu_top_panel"));
	}

    void WindowTopPanel(int windowID)
    {
        // N0 formats with group separators and no decimals, for example 1234567 as 1,234,567 in an
        // English culture.
        GUI.Label(_topPanel, "$" + Base.profile.money.ToString("N0"), _curentSkin.GetStyle("menu_money"));
        // The font size is written into the shared skin style on every call.
        _curentSkin.GetStyle("board_name").fontSize = fontSizeHeader;
        GUI.Label(_name, _topPanel_name, _curentSkin.GetStyle("board_name"));

        //Back to Menu
        GUIStyle back_style = _curentSkin.GetStyle("Back_Button");
		// Button size is the background texture size scaled by Base.interfaceRatio.
		float w = back_style.normal.background.width * Base.interfaceRatio;
		float h = back_style.normal.background.height * Base.interfaceRatio;
		if(GUI.Button(new Rect(0f, 0f, w, h), string.Empty, back_style))
		{
            // Only the Options status routes to the options close path; any other status,
            // including None during a slide, takes the help path.
            if (Main_menu_start._mainMenu.status == Main_menu_start.Status.Options)
                Back_To_MainMenu_options();
            else
                Back_To_MainMenu_help();
		}
    }

    void WindowOptions (int windowID)
    {
        // ПАНЕЛЬ ВЫБОРА ОПЦИЙ
        GUI.color = _Video ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_w * 0.13f, _h * (_iconsY), _w * 0.13f, _w * 0.13f), _VideoIcon, _curentSkin.GetStyle("Unvisible")))
        {
            // Each icon makes its page the only highlighted one and sets the scroll target to page
            // index times the page width of 0.8 _w; with _w = 900 the targets are 0, 720, 1440 and
            // 2160.
            _Audio = _Lang = _Controller = false; _Video = true;
            // Resetting startTimeScroll restarts the three-second ease from wherever the scroll is
            // now.
            startTimeScroll = Time.time;
            _newPosX = 0f;
            Main_menu_start._mainMenu.PlayClick(1);
        }
        GUI.color = _Controller ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_w * 0.33f, _h * (_iconsY), _w * 0.13f, _w * 0.13f), _ControllerIcon, _curentSkin.GetStyle("Unvisible")))
        {
            _Audio = _Lang = _Video = false; _Controller = true;
            startTimeScroll = Time.time;
            _newPosX = (_w - _w * 0.2f);
            Main_menu_start._mainMenu.PlayClick(1);
        }
        GUI.color = _Lang ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_w * 0.53f, _h * (_iconsY), _w * 0.13f, _w * 0.13f), _LangIcon, _curentSkin.GetStyle("Unvisible")))
        {
            _Audio = _Controller = _Video = false; _Lang = true;
            startTimeScroll = Time.time;
            _newPosX = (_w - _w * 0.2f)*2f;
            Main_menu_start._mainMenu.PlayClick(1);
        }
        GUI.color = _Audio ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_w * 0.73f, _h * _iconsY, _w * 0.13f, _w * 0.13f), _SoundIcon, _curentSkin.GetStyle("Unvisible")))
        {
            _Controller = _Video = _Lang = false; _Audio = true;
            startTimeScroll = Time.time;
            _newPosX = (_w - _w * 0.2f) * 3f;
            Main_menu_start._mainMenu.PlayClick(1);
        }
        GUI.color = new Color(1f, 1f, 1f, 1f);
        
        // The viewport is one page wide and the content four pages wide with zero height; both
        // scrollbar styles are none, so paging comes from the scroll x set in Update.
        scrollOptionsPosition = GUI.BeginScrollView(new Rect(_w * 0.1f, _h * 0.3f, _w - _w * 0.2f, _h * 0.6f), scrollOptionsPosition,
            new Rect(0f, 0f, (_w - _w * 0.2f) * 4f, 0f), GUIStyle.none, GUIStyle.none);

        #region __________Video Options__________
        // Each page is a group offset by its index times the page width inside the scroll content.
        GUI.BeginGroup(new Rect(0, 0, _w - _w*0.2f, _h * 0.6f), string.Empty, _curentSkin.GetStyle("Unvisible"));
        GUI.skin.GetStyle("TextOptons").fontSize =  fontSize;

        _easyHUD = GUI.Toggle(new Rect(0f, _hVideo * 0.05f + (_rowShift), _hVideo * (_toggleSize), _hVideo * (_toggleSize)), _easyHUD, string.Empty);
        GUI.Label(new Rect(_wVideo * 0.15f, _hVideo * (_textOffset) + (_rowShift), _wVideo, _hVideo * 0.2f), Base.texts[0], _curentSkin.GetStyle("TextOptons"));
        
        _postEffects = GUI.Toggle(new Rect(0f, _hVideo * 0.3f + (_rowShift), _hVideo * (_toggleSize), _hVideo * (_toggleSize)), _postEffects, string.Empty);
        GUI.Label(new Rect(_wVideo * 0.15f, _hVideo * (_textOffset + 0.25f) + (_rowShift), _wVideo, _hVideo * 0.2f), Base.texts[1], _curentSkin.GetStyle("TextOptons"));

        // The cast truncates the slider value, so 2.9 becomes 2 and level 3 is reached only at the
        // right end. The level is not applied here; SaveParameters stores it.
        _quality = (int)GUI.HorizontalSlider(new Rect(_wVideo * 0.4f, _hVideo * (_textOffset + 0.55f) + (_rowShift), _wVideo * 0.5f, _hVideo * 0.1f), _quality, 0f, 3f);
        GUI.Label(new Rect(_wVideo * 0.01f, _hVideo * (_textOffset + 0.5f) + (_rowShift), _wVideo, _hVideo * 0.2f), Base.texts[2], _curentSkin.GetStyle("TextOptons"));
        GUI.EndGroup();
        #endregion

        #region __________Controllers Options__________
        // The controller buttons are sized with _wLang and _hLang, which GUIParameters sets to the
        // same values as _wController and _hController.
        GUI.BeginGroup(new Rect(_w - _w * 0.2f, 0f, _w - _w * 0.2f, _h * 0.6f), string.Empty, _curentSkin.GetStyle("Unvisible"));
        GUI.color = _controls == 0 ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_wLang * 0f, _hLang * 0.1f, _wLang * 0.3f, _wLang * 0.25f), string.Empty, _curentSkin.GetStyle("Joistic")))
        {
            _controls = 0;
            Main_menu_start._mainMenu.PlayClick(1);
        }
            
        GUI.color = _controls == 1 ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_wLang * 0.35f, _hLang * 0.1f, _wLang * 0.3f, _wLang * 0.25f), string.Empty, _curentSkin.GetStyle("Acselerator")))
        {
            _controls = 1;
            Main_menu_start._mainMenu.PlayClick(1);
        }

        GUI.color = _controls == 2 ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_wLang * 0.7f, _hLang * 0.1f, _wLang * 0.3f, _wLang * 0.25f), string.Empty, _curentSkin.GetStyle("Control_new")))
        {
            _controls = 2;
            Main_menu_start._mainMenu.PlayClick(1);
        }

        GUI.color = Color.white;
        // Sensitivity ranges from 0.1 to 1.5 and is stored by SaveParameters.
        _sensibility = GUI.HorizontalSlider(new Rect(_wController * 0.45f, _hController * 0.65f + (_rowShift), _wController * 0.5f, _hController * 0.1f), _sensibility, 0.1f, 1.5f);
        GUI.Label(new Rect(_wController * _textOffset, _hController * 0.6f + (_rowShift), _wController, _hController * 0.2f), Base.texts[3], _curentSkin.GetStyle("TextOptons"));
        GUI.EndGroup();
        #endregion

        #region __________Languages Options__________
        GUI.BeginGroup(new Rect((_w - _w * 0.2f) * 2f, 0f, _w - _w * 0.2f, _h * 0.6f), string.Empty, _curentSkin.GetStyle("Unvisible"));
        GUI.color = _langRUS ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_wLang * 0.04f, _hLang * 0.1f, _wLang * 0.4f, _wLang * 0.25f), string.Empty, _curentSkin.GetStyle("FlagRUS")))
        {
            #region __________RUS Enabled__________
            _langRUS = true;             _langENG = false;
            Main_menu_start._mainMenu.PlayClick(1);
            // LoadHelpText waits 0.3 seconds before reading _langENG, so it picks the help file
            // for the language just set.
            StartCoroutine(LoadHelpText(0.3f));
            // The string table is reloaded through a coroutine whose callback replaces Base.texts;
            // the path is chosen from the flags set just above, so this button always loads
            // Russian.xml.
            StartCoroutine(Saver.ReadXML<String[]>((Path.Combine(Application.streamingAssetsPath, (_langENG ? "English.xml" : "Russian.xml"))), value => Base.texts = value));
            _topPanel_name = Base.texts[50];
            #endregion
        }
        GUI.color = _langENG ? Color.white : new Color(1f, 1f, 1f, 0.4f);
        if (GUI.Button(new Rect(_wLang * 0.55f, _hLang * 0.1f, _wLang * 0.4f, _wLang * 0.25f), string.Empty, _curentSkin.GetStyle("FlagEng")))
        {
            #region __________ENG Enabled__________
            _langRUS = false;           _langENG = true;
            Main_menu_start._mainMenu.PlayClick(1);
            StartCoroutine(LoadHelpText(0.3f));
            StartCoroutine(Saver.ReadXML<String[]>((Path.Combine(Application.streamingAssetsPath, (_langENG ? "English.xml" : "Russian.xml"))), value => Base.texts = value));
            _topPanel_name = Base.texts[50];
            #endregion
        }

        GUI.color = new Color(1f, 1f, 1f, 1f);
        // The messages toggle is persisted by CheckTogglsChangeSign as soon as it flips.
        _messages = GUI.Toggle
            (new Rect(_wLang * 0.05f, _hLang * (_textOffset + 0.65f), _hLang * (_toggleSize), _hLang * (_toggleSize)), _messages, string.Empty);
        GUI.Label
            (new Rect(_wLang * 0.2f, _hLang * (_textOffset + 0.68f), _wLang, _hLang * 0.2f), Base.texts[4], _curentSkin.GetStyle("TextOptons"));
        GUI.EndGroup();
        #endregion

        #region __________General Sound Options__________
        // (_w * 0.8) * 3 is the same fourth-page offset as (_w - _w * 0.2) * 3.
        GUI.BeginGroup(new Rect((_w * 0.8f) * 3f, 0f, _w*0.8f, _h * 0.6f), string.Empty, _curentSkin.GetStyle("Unvisible"));
        // Vertical positions use _hLang, as on the language page, so this toggle lines up with the
        // messages row.
        _muteSound = GUI.Toggle
            (new Rect(0f, _hLang * (_textOffset+0.65f), _hSound * (_toggleSize), _hSound * (_toggleSize)), _muteSound, string.Empty);
        // Label x example: with a 1000-pixel-wide, 640-pixel-high screen, _wSound is 720, the
        // divisor is 15 and the indent is 80, giving x = 48 + 80 = 128.
        GUI.Label(new Rect(_wSound/_soundLabelDivisor + _soundLabelIndent, _hLang * (_textOffset + 0.68f), _wSound, _hSound * 0.2f), Base.texts[5], _curentSkin.GetStyle("TextOptons"));
        
        // Music volume takes effect each frame through CheckTogglsChangeSign; the effects volume
        // is only stored by SaveParameters and reaches the AudioSource through Settings at the
        // next Start.
        _musicVolume = GUI.HorizontalSlider(new Rect(_wSound * 0.3f, _hSound * 0.1f + (_rowShift), _wSound * 0.5f, _hSound * 0.1f), _musicVolume, 0f, 1f);
        GUI.Label(new Rect(0f, _hSound * 0.05f + (_rowShift), _wSound, _hSound * 0.2f), Base.texts[6], _curentSkin.GetStyle("TextOptons"));

        _soundEffects = GUI.HorizontalSlider(new Rect(_wSound * 0.3f, _hSound * 0.35f + (_rowShift), _wSound * 0.5f, _hSound * 0.1f), _soundEffects, 0f, 1f);
        GUI.Label(new Rect(0f, _hSound * 0.3f + (_rowShift), _wSound, _hSound * 0.2f), Base.texts[7], _curentSkin.GetStyle("TextOptons"));
        GUI.EndGroup();
        #endregion

        GUI.EndScrollView();
    }

    void WindowHelp(int windowID)
    {
        // The content is helpHeight tall and zero wide, so only vertical scrolling occurs;
        // TouchLocations and EndOfScrool also change scrollHelp.y.
        scrollHelp = GUI.BeginScrollView(new Rect(_w_help * 0.04f, _h_help * (_helpTop), _w_help * 0.92f, _h_help * (_helpViewHeight)), 
            scrollHelp, new Rect(0f, 0f, 0f, helpHeight), GUIStyle.none, GUIStyle.none);
        GUI.skin.GetStyle("help").fontSize = fontSize_help;
        // The label starts _helpTop of the window height down inside the content.
        GUI.Label(new Rect(0f, _h_help * _helpTop, _w_help * 0.92f, helpHeight), helpText, _curentSkin.GetStyle("help"));
        GUI.EndScrollView();
    }

    #region __________Для работы с основным меню__________
    /// <summary>
    /// Clears the window flag so Update's slide-in branch stops, arms the slide-out and saves all
    /// settings; the main menu gets the same start time so both animations run in step.
    /// </summary>
    public void Back_To_MainMenu_options()
	{
        Main_menu_start._mainMenu._Options_window = false;

        Main_menu_start._mainMenu._window2_ToMenu_allGroup = true;
        _BackToMenu_options = true;

        Main_menu_start._mainMenu.startTime = Time.time;
        startTime = Time.time;
        SaveParameters();
        Main_menu_start._mainMenu.PlayClick(2);
    }

    /// <summary>
    /// Same as the options path, but nothing is saved.
    /// </summary>
    public void Back_To_MainMenu_help()   
    {
        Main_menu_start._mainMenu._Help_window = false;

        Main_menu_start._mainMenu._window2_ToMenu_allGroup = true;
        _BackToMenu_help = true;

        Main_menu_start._mainMenu.startTime = Time.time;
        startTime = Time.time;
        Main_menu_start._mainMenu.PlayClick(2);
    }
    #endregion

    #region __________System__________
    void GUIParameters()
    {
        // Both windows start at 1.2 screen widths, fully off-screen to the right; Update later
        // slides them between 1.05 W and 0.05 W. Their size is 90% by 80% of the screen.
        _Window_bloc_options = new Rect((Screen.width * 0.2f) + Screen.width, (Screen.height*0.2f),
            (Screen.width * 0.9f), (Screen.height* 0.8f));

        _Window_bloc_help = new Rect((Screen.width * 0.2f) + Screen.width, (Screen.height * 0.2f),
            (Screen.width * 0.9f), (Screen.height * 0.8f));

        var _Bloc = _curentSkin.GetStyle("main_menu_top_panel");
        float _hBloc = _Bloc.normal.background.height;
        _hBloc *= Base.interfaceRatio;
        // The top panel starts one screen height above the top edge, and its height is the skin
        // texture height times interfaceRatio.
        _Window_TopPanel = new Rect(0f, 0 - Screen.height, Screen.width, _hBloc);

        // The panel takes the full screen width, so the money label sits flush against the right
        // edge.
        float coef = Base.interfaceRatio, panelWidth = _Window_TopPanel.xMax - _Window_TopPanel.xMin;
        var _moneyStyle = _curentSkin.GetStyle("menu_money");
        float _wMoney = _moneyStyle.normal.background.width * coef, _hMoney = _moneyStyle.normal.background.height * coef, _moneyX = panelWidth - _wMoney;
        _topPanel = new Rect(_moneyX, 0f, _wMoney, _hMoney);

        var _nameStyle = _curentSkin.GetStyle("board_name");
        float _wName = _nameStyle.normal.background.width * coef, _hName = _nameStyle.normal.background.height * coef,
            _nameX = (Screen.width - _wName) / 2f - 30f * coef;
        _name = new Rect(_nameX, 0f, _wName, _hName);

        // _w and _h are the options window size, the base for every page and control size below.
        _w = _Window_bloc_options.xMax - _Window_bloc_options.xMin;
        _h = _Window_bloc_options.yMax - _Window_bloc_options.yMin;

        _wVideo = _w * 0.8f;         _hVideo = _h * 0.6f;
        _wController = _w * 0.8f;      _hController = _h * 0.6f;
        _wSound = _w * 0.8f;      _hSound = _h * 0.6f;
        _wLang = _w * 0.8f;      _hLang = _h * 0.6f;

        _w_help = _Window_bloc_help.xMax - _Window_bloc_help.xMin;
        _h_help = _Window_bloc_help.yMax - _Window_bloc_help.yMin;

        // With interfaceRatio 0.5 these give 50, 25 and 55.
        fontSize = (int)(100 * Base.interfaceRatio);
        fontSize_help = (int)(fontSize * 0.5f);
        fontSizeHeader = (int)(110 * Base.interfaceRatio);

        //Constants
        float lerp;
        // t is 0 at aspect 1.32 and 1 at 1.78, clamped. _iconsY comes out 0.07 at any aspect.
        lerp = Mathf.InverseLerp(1.32f, 1.78f, camera.aspect);
        _iconsY = Mathf.Lerp(0.07f, 0.07f, lerp);
        // At aspect 1.55, t is 0.5 and _rowShift is 40 pixels.
        _rowShift = Mathf.Lerp(20f, 60f, lerp);
        // t is 0 at a height of 480 and 1 at 800. At 640, t = 0.5, so _toggleSize = 0.235,
        // _textOffset = 0.08 and _soundLabelDivisor = 15.
        lerp = Mathf.InverseLerp(480, 800, Screen.height);
        _toggleSize = Mathf.Lerp(0.27f, 0.2f, lerp);
        _textOffset = Mathf.Lerp(0.1f, 0.06f, lerp);
        _soundLabelDivisor = Mathf.Lerp(10f, 20f, lerp);
        // Screen.width / 13 is integer division before the clamp: a 1000-pixel screen gives 76,
        // raised to 80.
        _soundLabelIndent = Mathf.Clamp(Screen.width / 13, 80, 200);
        
        // At a height of 640 these give 0.075 and 0.845.
        _helpTop = Mathf.Lerp(0.1f, 0.05f, lerp);
        _helpViewHeight = Mathf.Lerp(0.8f, 0.89f, lerp);
    }

    void Settings()
    {
        // Any nonzero stored int reads as true.
        _easyHUD = PlayerPrefs.GetInt("video1", 0) == 0 ? false : true;
        _postEffects = PlayerPrefs.GetInt("video2", 0) == 0 ? false : true;

        // _quality is read for the slider range 0..3, and the saved level is applied.
        _quality = PlayerPrefs.GetInt("quality", 0);
        // The saved level is applied to QualitySettings at once, with expensive changes allowed.
        QualitySettings.SetQualityLevel(_quality, true);

        _muteSound = PlayerPrefs.GetInt("sound", 1) == 0 ? false : true;
        this.audio.mute = !_muteSound;
        _messages = PlayerPrefs.GetInt("messages", 1) == 0 ? false : true;

        _sensibility = PlayerPrefs.GetFloat("sensibility", 1f);

        _musicVolume = PlayerPrefs.GetFloat("musicVolume", 0.5f);
        _soundEffects = PlayerPrefs.GetFloat("soundVolume", 1f);
        // The effects value is halved for this component's own AudioSource: 1 becomes volume 0.5.
        this.audio.volume = _soundEffects / 2f;

        // Snapshot after loading so CheckTogglsChangeSign sees no change on its first run.
        SetToggls();
        if (MusicController.audioSources[0] != null)
        {
            MusicController.audioSources[0].volume = _musicVolume;
            MusicController.audioSources[1].volume = _musicVolume;
        }

		_controls = PlayerPrefs.GetInt("Controls", 2);
		// Language 1, the default, is English; any other stored value selects Russian.
		if(PlayerPrefs.GetInt("language", 1)==1)
		{
			_langRUS = false; _langENG = true;
		}
		else
		{
			_langRUS = true; _langENG = false;
		}
    }

    public void SetMaxGraphics()
    {
        // Writes maximum settings straight to PlayerPrefs and applies level 3 at once;
        // PlayerPrefs.Save is not called here.
        _easyHUD = false; _postEffects = true;
        PlayerPrefs.SetInt("video1", !_easyHUD ? (0) : (1));
        PlayerPrefs.SetInt("video2", !_postEffects ? (0) : (1));

        _quality = 3;
        PlayerPrefs.SetInt("quality", _quality);
        QualitySettings.SetQualityLevel(_quality, true);
    }

    void SetToggls()
    {
        toggls[0] = _easyHUD;
        toggls[1] = _postEffects;
        toggls[2] = _messages;
        toggls[3] = _muteSound;
    }

    void CheckTogglsChangeSign()
    {
        bool change = false;
        // The else-if chain handles at most one differing toggle per call, checked in the order
        // HUD, post effects, messages, sound.
        if (toggls[0] != _easyHUD)
        {
            change = true;
            PlayerPrefs.SetInt("video1", !_easyHUD ? (0) : (1));
        }
        else if (toggls[1] != _postEffects)
        {
            change = true;
            PlayerPrefs.SetInt("video2", !_postEffects ? (0) : (1));
        }
        else if (toggls[2] != _messages)
        {
            change = true;
            PlayerPrefs.SetInt("messages", !_messages ? (0) : (1));
        }
        else if (toggls[3] != _muteSound)
        {
            change = true;
            PlayerPrefs.SetInt("sound", !_muteSound ? (0) : (1));
            // Only the sound toggle also acts immediately, on this AudioSource and on the music
            // controller.
            this.audio.mute = !_muteSound;
            Main_menu_start._mainMenu.music.MusicSwitch(_muteSound);
        }

        if (change)
        {
            Main_menu_start._mainMenu.PlayClick(1);
            // Re-snapshot so the same change is not written again next frame.
            SetToggls();
        }
        // Music volume is pushed every call, whether or not a toggle changed.
        Main_menu_start._mainMenu.music.SetVolume(_musicVolume);

    }

    public void SaveParameters()
    {
        // Toggles were already written as they changed; this writes the remaining values, and Save
        // flushes all pending PlayerPrefs changes to disk.
        PlayerPrefs.SetInt("quality", _quality);
        PlayerPrefs.SetFloat("musicVolume", _musicVolume);
        PlayerPrefs.SetFloat("soundVolume", _soundEffects);
        PlayerPrefs.SetFloat("sensibility", _sensibility);

        PlayerPrefs.SetInt("Controls", _controls);
        PlayerPrefs.SetInt("language", _langRUS ? 0 : 1);
        PlayerPrefs.Save();
    }

    public IEnumerator LoadHelpText(float timeWait)
    {
        yield return new WaitForSeconds(timeWait);

        var filePath = Path.Combine(Application.streamingAssetsPath, (_langENG ? "Help_eng.txt" : "Help_rus.txt"));
        // Streaming-asset paths that are URLs, containing "://", are fetched with WWW; plain file
        // paths are read directly.
        if (filePath.Contains("://"))
        {
            var www = new WWW(filePath);
            yield return www;
            helpText = www.text;
        }
        else
            helpText = File.ReadAllText(filePath);

        // Height is text length times interfaceRatio times a factor eased by aspect. With 2000
        // characters, ratio 1 and aspect 1.565 (t = 0.5), English gives 2000 × 1.125 = 2250 and
        // Russian gives 2000 × 1.5 = 3000.
        if(_langENG)
            helpHeight = (int)(helpText.Length * Base.interfaceRatio * Mathf.Lerp(1.25f, 1f, Mathf.InverseLerp(1.33f, 1.80f, Camera.main.aspect)));
        else
            helpHeight = (int)(helpText.Length * Base.interfaceRatio * Mathf.Lerp(1.65f, 1.35f, Mathf.InverseLerp(1.33f, 1.80f, Camera.main.aspect)));
    }
    #endregion

    void TouchLocations()
    {
        foreach(var touch in Input.touches)
        {
            if(_Window_bloc_help.Contains(touch.position))
            {
                if(touch.phase == TouchPhase.Moved)
                {
                    // Moves of 3 pixels or less per frame are ignored; larger ones are capped at
                    // 30 and doubled, so one frame scrolls at most 60.
                    if (touch.deltaPosition.y > 3f || touch.deltaPosition.y < -3f)
                    {
                        deltaTouch = Mathf.Clamp(touch.deltaPosition.y, -30f, 30f);
                        scrollHelp.y += deltaTouch * 2f;
                    }
                }
                else if(touch.phase == TouchPhase.Began)
                {
                    deltaTouch = 0f;
                    // A new touch stops the inertia coroutine, and any other coroutine this
                    // component is running.
                    StopAllCoroutines();
                }
                else if (touch.phase == TouchPhase.Ended && deltaTouch != 0f)
                    StartCoroutine(EndOfScrool());
            }
        }
    }

    IEnumerator EndOfScrool()
    {
        // i runs from 2 down in 0.1 steps, about 20 steps summing to about 21, so a final delta of
        // 30 adds roughly 630 more to the scroll.
        for (var i = 2f; i > 0f; i -= 0.1f)
        {
            scrollHelp.y += deltaTouch * i;
            yield return new WaitForSeconds(0.01f);
        }
    }
}
