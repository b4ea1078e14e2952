/*
 * Runs the game's main menu. Start lays out the GUI rectangles, finds or creates the music object
 * and loads click sounds. Update then slides the top panel, the location strip and the career bar
 * in from off-screen. When a top-panel button sets one of the window flags, Update slides those
 * panels back out and enables the matching Options_menu, Store or Profile component; OnGUI draws
 * the panels, the repair button, a fade overlay and a modal message box. The status field gates
 * both Update and OnGUI. Pressing a location calls SetLevel, which arms loadLevel; a touch
 * released inside that location in Update then calls LoadLocation, which hands the scene name to
 * SplashScreen.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Main_menu_start : MonoBehaviour
{
	/// <summary>
	/// Clears the static instance so code reading _mainMenu gets null instead of a destroyed menu.
	/// </summary>
	private void OnDestroy()
	{
		Main_menu_start._mainMenu = null;
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine. Everything before the yield runs on the
	/// first frame, and unused assets are unloaded 5.5 seconds later.
	/// </summary>
	private IEnumerator Start()
	{
		GameObject musicObject = GameObject.FindWithTag("Music");
		if (musicObject != null)
		{
			this.music = musicObject.GetComponent<MusicController>();
			// Help opens by itself two seconds in, but only when a music object already exists and
			// the profile has exactly five finished levels.
			if (Base.profile.totalLevelFinished == 5)
			{
				Invoke("GoToHelp", 2f);
			}
		}
		else
		{
			GameObject musicGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Music"));
			this.music = musicGO.GetComponent<MusicController>();
		}
		Main_menu_start._mainMenu = this;
		this._currentSkin = Base.Instance.skin;
		this.startTime = Time.time;
		// panel_h is the top panel texture height scaled by twice interfaceRatio. It sizes the
		// button rows in rect[6] and rect[7].
		float panel_h = this._currentSkin.GetStyle("main_menu_top_panel").normal.background.height;
		panel_h *= Base.interfaceRatio * 2f;
		this.leftTouchZone = new Rect(0f, 0f, Screen.width * 0.4f, Screen.height);
		// The three animated panels start off-screen: rect[0] one screen height above, rect[1] at
		// 1.5 heights down and rect[2] one width to the left. Update moves them to y 0, y
		// 0.75·height and x 0; on a 1080-high screen rect[1] travels from 1620 to 810.
		this.rect[0] = new Rect(0f, -Screen.height, Screen.width, panel_h);
		this.rect[1] = new Rect(0f, Screen.height * 1.5f, Screen.width, Screen.height * 0.25f);
		this.rect[2] = new Rect(-Screen.width, Screen.height * 0.6f, Screen.width * 0.65f, Screen.height * 0.2f);
		this.rect[3] = new Rect(Screen.width * 0.3f, Screen.height * 0.3f, Screen.width * 0.4f, Screen.height * 0.3f);
		float _w = this.rect[3].xMax - this.rect[3].xMin;
		float _h = this.rect[3].yMax - this.rect[3].yMin;
		// rect[8] and rect[9] are in the message window's own coordinates. On a 1920×1080 screen
		// rect[3] is 768×324, so the Ok button is at (268.8, 210.6), sized 230.4×81 and centred
		// horizontally.
		this.rect[8] = new Rect(0f, _h * 0.2f, _w, _h * 0.8f);
		this.rect[9] = new Rect(_w * 0.35f, _h * 0.65f, _w * 0.3f, _h * 0.25f);
		_w = this.rect[4].xMax - this.rect[4].xMin;
		_h = this.rect[4].yMax - this.rect[4].yMin;
		this.rect[5] = new Rect(0f, _h * 0.2f, _w, _h);
		this.rect[6] = new Rect(_w * 0.1f, _h - panel_h - 20f, _w * 0.4f, panel_h);
		this.rect[7] = new Rect(_w * 0.5f, _h - panel_h - 20f, _w * 0.4f, panel_h);
		this.rect[10] = new Rect(_w * 0.05f, _h * 0.3f, _w * 0.45f, _h * 0.4f);
		this.rect[11] = new Rect(_w * 0.5f, _h * 0.3f, _w * 0.45f, _h * 0.4f);
		this.back_button_panel_h = this._currentSkin.GetStyle("Back_Button").normal.background.height;
		this.back_button_panel_h *= Base.interfaceRatio;
		GUIStyle button = this._currentSkin.GetStyle("Button_general");
		float button_h = button.normal.background.height * Base.interfaceRatio;
		float button_w = button.normal.background.width * Base.interfaceRatio;
		// Repair button position; its size comes from the Button_general texture scaled by
		// interfaceRatio.
		this.rect[12] = new Rect(Screen.width * 0.7f, Screen.height * 0.5f, button_w, button_h);
		this.click1 = (AudioClip)Resources.Load("Sounds/GUI/button1");
		this.click2 = (AudioClip)Resources.Load("Sounds/GUI/button2");
		this.status = Main_menu_start.Status.None;
		// Integer division, then clamped: 1080/30 gives 36, 2400/30 gives 80 and is clamped to 50,
		// and 240/30 gives 8, which becomes 10.
		this.fontSizeMenu = Mathf.Clamp(Screen.height / 30, 10, 50);
		this.SelectSnowParticle();
		// The tooltip texture is loaded under the same maxQuest == 2 test that OnGUI checks before
		// drawing it.
		if (Base.reloadInfo.maxQuest == 2)
		{
			this.toolTip = (Texture)Resources.Load("Textures/Interfaces/tooltip");
		}
		yield return new WaitForSeconds(5.5f);
		Resources.UnloadUnusedAssets();
	}

	private void Update()
	{
		// Once LoadLocation sets Play, this whole block stops running, ending menu animation and
		// touch handling.
		if (this.status == Main_menu_start.Status.Menu || this.status == Main_menu_start.Status.None)
		{
			if (this._toMenu)
			{
				// normal rises from 0 at startTime to 1 after duration and keeps growing.
				// SmoothStep clamps it, so the panels rest at their targets.
				float normal = (Time.time - this.startTime) / duration;
				this.rect[0].y = Mathf.SmoothStep(-Screen.height, 0f, normal);
				this.rect[1].y = Mathf.SmoothStep(Screen.height * 1.5f, Screen.height * 0.75f, normal);
				this.rect[2].x = Mathf.SmoothStep(-Screen.width, 0f, normal);
				if (normal < 1f)
				{
					this._BackGround_fade.renderer.material.color = new Color(1f, 1f, 1f, 1f - normal);
				}
				foreach (Touch _touch in Input.touches)
				{
					if (_touch.phase == TouchPhase.Ended)
					{
						// Any released touch resets the press growth of all four location buttons.
						// The next RepeatButton press then sees 0 and calls SetLevel again.
						this.buttonsPref = new float[4];
						// The scene loads only when SetLevel has armed a location and the release
						// lands inside the rectangle it recorded.
						if (this.loadLevel && this.selectedLocation.Contains(_touch.position))
						{
							this.loadLevel = false;
							this.LoadLocation();
						}
					}
					if (_touch.phase == TouchPhase.Began)
					{
						// While the repair button shows, a touch in the left 40% of the screen
						// hides it.
						if (this.repair && this.leftTouchZone.Contains(_touch.position))
						{
							this.repair = false;
						}
						else if (!this.loadLevel && Base.profile.currentBoard.HP < 1000)
						{
							int delta = 1000 - Base.profile.currentBoard.HP;
							if (delta <= Base.profile.money)
							{
								Ray ray = Camera.main.ScreenPointToRay(_touch.position);
								if (Physics.Raycast(ray))
								{
									this.repair = true;
									this.PlayClick(1);
								}
							}
						}
					}
				}
				// SetStatus changes None to Menu only after the one-second slide-in; once Play is
				// set, it ignores the request.
				if (normal > 1f && this.status == Main_menu_start.Status.None)
				{
					this.SetStatus(Main_menu_start.Status.Menu);
				}
				if (this.status == Main_menu_start.Status.Menu)
				{
					this.TouchLocations();
				}
				if (Input.GetKeyDown(KeyCode.Escape) && this.status == Main_menu_start.Status.Menu)
				{
					this.OnBackPressed();
				}
			}
			// Help and Options share the Options_menu component. Clearing _toMenu stops the
			// slide-in block, and the panels slide out over one second from startTimeBack.
			if (this._Options_window || this._Help_window || this._Store_window || this._Profile_window)
			{
				if (this._Store_window)
				{
					Store._store.enabled = true;
				}
				else if (this._Profile_window)
				{
					Profile._profile.enabled = true;
				}
				else
				{
					Options_menu._options.enabled = true;
				}
				this._toMenu = false;
				float normal = (Time.time - this.startTimeBack) / duration;
				this.rect[0].y = Mathf.SmoothStep(0f, -Screen.height, normal);
				this.rect[1].y = Mathf.SmoothStep(Screen.height * 0.75f, Screen.height * 1.5f, normal);
				this.rect[2].x = Mathf.SmoothStep(0f, -Screen.width, normal);
				// Status is held at None during the slide-out and is not set back to Menu here.
				// The block below therefore leaves the newly enabled component running.
				if (normal < 1f)
				{
					this.SetStatus(Main_menu_start.Status.None);
				}
			}
			// Back in Menu status, all three sub-menu components are switched off.
			if (this.status == Main_menu_start.Status.Menu)
			{
				Options_menu._options.enabled = false;
				Store._store.enabled = false;
				Profile._profile.enabled = false;
			}
		}
	}

	/// <summary>
	/// The back key first closes an open message box. Only when none is open does it start
	/// quitting, with the frozen overlay hidden.
	/// </summary>
	private void OnBackPressed()
	{
		if (this.message)
		{
			this.message = false;
		}
		else
		{
			this.Prew_Exit_Game();
			this.tFade = 0f;
		}
	}

	/// <summary>
	/// Repeats the info button's steps from WindowTopPanel without the click sound. Help text is
	/// requested only while it is still empty.
	/// </summary>
	private void GoToHelp()
	{
		this._Help_window = true;
		this.startTimeBack = Time.time;
		Options_menu._options._BackToMenu_help = false;
		Options_menu._options._BackToMenu_options = false;
		Options_menu._options.startTime = Time.time;
		Options_menu._options._topPanel_name = Base.texts[56];
		if (Options_menu._options.helpText == string.Empty)
		{
			Options_menu._options.StartCoroutine(Options_menu._options.LoadHelpText(0f));
		}
	}

	/// <summary>
	/// Window IDs 2, 3 and 4 hold the panels, and 21 is the modal message. In Unity's IMGUI a lower
	/// GUI.depth draws on top, so the tooltip and the overlay use depth 0.
	/// </summary>
	private void OnGUI()
	{
		if (this.status == Main_menu_start.Status.Menu || this.status == Main_menu_start.Status.None)
		{
			GUI.depth = 1;
			GUI.skin = this._currentSkin;
			GUI.Window(2, this.rect[0], new GUI.WindowFunction(this.WindowTopPanel), string.Empty, this._currentSkin.GetStyle("none"));
			GUI.Window(3, this.rect[1], new GUI.WindowFunction(this.WindowLocations), string.Empty, this._currentSkin.GetStyle("none"));
			GUI.Window(4, this.rect[2], new GUI.WindowFunction(this.WindowCareer), string.Empty, this._currentSkin.GetStyle("none"));
			// The tooltip sits over the second location's quest icon, whose x WindowLocations
			// records, and half a panel height above the strip. The IsInvoking check schedules the
			// four-second hide once instead of on every GUI event.
			if (this.toolTip != null && Base.reloadInfo.maxQuest == 2 && this.toolTopIcon)
			{
				GUI.depth = 0;
				Rect tipRect = new Rect(this.firstQuestIsonX - this.rect[1].width * 0.05f, this.rect[1].y - this.rect[1].height * 0.5f, this.rect[1].width * 0.35f, this.rect[1].height * 0.6f);
				GUI.DrawTexture(tipRect, this.toolTip);
				this._currentSkin.GetStyle("toolTip").fontSize = (int)(55f * Base.interfaceRatio);
				GUI.Label(tipRect, Base.texts[107], this._currentSkin.GetStyle("toolTip"));
				if (!base.IsInvoking("CancelToolTip"))
				{
					base.Invoke("CancelToolTip", 4f);
				}
			}
			if (this.repair && GUI.Button(this.rect[12], Base.texts[40], this._currentSkin.GetStyle("Button_general")))
			{
				this.repair = false;
				// The cost is worked out again at click time from the current HP.
				int delta = 1000 - Base.profile.currentBoard.HP;
				// Both the stored entry of the equipped board and the profile's current board are
				// set, so the two copies agree after a repair.
				Base.Instance.boards[Base.profile.currentBoard.number].HP = 1000;
				Base.profile.currentBoard.HP = 1000;
				Base.Instance.SpendMoney(delta);
				Base.profile.totalMoneyRepair = Base.profile.totalMoneyRepair + delta;
				Store._store.CheckRepairAchivment();
				ShowAdOnStart.AddToEvent("YOUR_REPAIR_EVENT_ID", (uint)delta);
				this.PlayClick(1);
			}
			// Full-screen frozen texture drawn at alpha tFade. GUI.color is restored so later
			// controls draw opaque.
			if (this.tFade > 0f)
			{
				GUI.depth = 0;
				GUI.color = new Color(1f, 1f, 1f, this.tFade);
				GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.frozen);
				GUI.color = Color.white;
			}
			if (this.message)
			{
				// Assigning null makes GUI.skin fall back to Unity's built-in skin, so the font
				// size is set on that skin's window style.
				GUI.skin = null;
				GUI.skin.window.fontSize = this.fontSizeMenu;
				GUI.ModalWindow(21, this.rect[3], new GUI.WindowFunction(this.WindowFunction_Message), this.messageHeader);
			}
		}
	}

	/// <summary>
	/// Lays out the right side leftward from the edge: money label, then the info button
	/// overlapping the label by half its width, then settings. The left side runs rightward from
	/// 20·ratio: profile, shop, social. All positions are window-local.
	/// </summary>
	private void WindowTopPanel(int windowID)
	{
		float interfaceRatio = Base.interfaceRatio;
		float max_x = this.rect[0].xMax - this.rect[0].xMin;
		GUIStyle top_panel = this._currentSkin.GetStyle("main_menu_top_panel");
		float panel_h = top_panel.normal.background.height * interfaceRatio;
		float panel_w = Screen.width;
		GUI.Label(new Rect(0f, 0f, panel_w, panel_h), string.Empty, top_panel);
		GUIStyle money = this._currentSkin.GetStyle("menu_money");
		float mo_w = money.normal.background.width * interfaceRatio;
		float mo_h = money.normal.background.height * interfaceRatio;
		float mo_x = max_x - mo_w;
		money.fontSize = (int)(85f * interfaceRatio);
		// N0 adds group separators and no decimals, so 12345 shows as "$12,345" under an English
		// culture.
		GUI.Label(new Rect(mo_x, 0f, mo_w, mo_h), "$" + Base.profile.money.ToString("N0"), money);
		GUIStyle button_info = this._currentSkin.GetStyle("button_info");
		float bt_w = button_info.normal.background.width * interfaceRatio;
		float bt_h = button_info.normal.background.height * interfaceRatio;
		mo_x -= bt_w * 0.5f;
		if (GUI.Button(new Rect(mo_x, 0f, bt_w, bt_h), string.Empty, button_info))
		{
			this._Help_window = true;
			this.startTimeBack = Time.time;
			Options_menu._options._BackToMenu_help = false;
			Options_menu._options._BackToMenu_options = false;
			Options_menu._options.startTime = Time.time;
			Options_menu._options._topPanel_name = Base.texts[56];
			this.PlayClick(1);
			if (Options_menu._options.helpText == string.Empty)
			{
				Options_menu._options.StartCoroutine(Options_menu._options.LoadHelpText(0f));
			}
		}
		GUIStyle button_settings = this._currentSkin.GetStyle("button_settings");
		float bts_w = button_settings.normal.background.width * interfaceRatio;
		float bts_h = button_settings.normal.background.height * interfaceRatio;
		mo_x -= bts_w;
		if (GUI.Button(new Rect(mo_x, 0f, bts_w, bts_h), string.Empty, button_settings))
		{
			this._Options_window = true;
			this.startTimeBack = Time.time;
			Options_menu._options._BackToMenu_help = false;
			Options_menu._options._BackToMenu_options = false;
			Options_menu._options.startTime = Time.time;
			Options_menu._options._topPanel_name = Base.texts[50];
			this.PlayClick(1);
		}
		mo_x = 20f * interfaceRatio;
		GUIStyle button_profile = this._currentSkin.GetStyle("button_profile");
		float bp_w = button_profile.normal.background.width * interfaceRatio;
		float bp_h = button_profile.normal.background.height * interfaceRatio;
		// GUI.Button is evaluated first, so the click is consumed even when the "empty" test keeps
		// the profile closed.
		if (GUI.Button(new Rect(mo_x, 0f, bp_w, bp_h), string.Empty, button_profile) && this._currentLevelToLoad != "empty")
		{
			this._Profile_window = true;
			this.startTimeBack = Time.time;
			Profile._profile._backToMenu = false;
			Profile._profile.startTime = Time.time;
			this.PlayClick(1);
		}
		mo_x += bp_w;
		GUIStyle button_shop = this._currentSkin.GetStyle("button_shop");
		float bs_w = button_shop.normal.background.width * interfaceRatio;
		float bs_h = button_shop.normal.background.height * interfaceRatio;
		if (GUI.Button(new Rect(mo_x, 0f, bs_w, bs_h), string.Empty, button_shop) && !this._Store_window)
		{
			this._Store_window = true;
			this.startTimeBack = Time.time;
			Store._store._BackToMenu = false;
			Store._store.startTime = Time.time;
			this.PlayClick(1);
		}
		mo_x += bs_w;
		GUIStyle button_social = this._currentSkin.GetStyle("button_social");
		float social_w = button_social.normal.background.width * interfaceRatio;
		float social_h = button_social.normal.background.height * interfaceRatio;
		// Toggles the social icons only while the profile window is closed and the local user is
		// authenticated. Opening them schedules an automatic close after three seconds.
		if (GUI.Button(new Rect(mo_x, 0f, social_w, social_h), string.Empty, button_social) && !this._Profile_window && Social.localUser.authenticated)
		{
			if (this.showSocial)
			{
				this.showSocial = false;
			}
			else
			{
				this.ShowSocialBittons(3);
			}
		}
		if (this.showSocial)
		{
			GUIStyle leader = this._currentSkin.GetStyle("icon_leaderboard");
			float icon_w = leader.normal.background.width * interfaceRatio;
			float icon_h = leader.normal.background.height * interfaceRatio;
			// The icon pair starts one icon width left of the social button's centre, which
			// centres the two icons under it.
			float icon_x = mo_x + social_w / 2f - icon_w;
			float icon_y = 200f * interfaceRatio;
			if (GUI.Button(new Rect(icon_x, icon_y, icon_w, icon_h), string.Empty, leader))
			{
				Social.ShowLeaderboardUI();
			}
			leader = this._currentSkin.GetStyle("icon_achievement");
			icon_x += icon_w;
			if (GUI.Button(new Rect(icon_x, icon_y, icon_w, icon_h), string.Empty, leader))
			{
				Social.ShowAchievementsUI();
			}
		}
	}

	/// <summary>
	/// Cancelling the pending close first means each reopen restarts the countdown.
	/// </summary>
	private void ShowSocialBittons(int waitSec)
	{
		this.showSocial = true;
		base.CancelInvoke("CloseSocialBittons");
		base.Invoke("CloseSocialBittons", waitSec);
	}

	private void CloseSocialBittons()
	{
		this.showSocial = false;
	}

	/// <summary>
	/// Four locations are spaced evenly. With Screen.width 1920 and buttons 300 wide, the gap is
	/// (1920−1200)/5 = 144 and the step is 444, giving x at 144, 588, 1032 and 1476.
	/// </summary>
	private void WindowLocations(int windowID)
	{
		float interfaceRatio = Base.interfaceRatio;
		GUIStyle tutorial = this._currentSkin.GetStyle("tutorial");
		int fontSize = (int)(80f * interfaceRatio);
		tutorial.fontSize = fontSize;
		this._currentSkin.GetStyle("austria").fontSize = fontSize;
		this._currentSkin.GetStyle("canada").fontSize = fontSize;
		this._currentSkin.GetStyle("alyaska").fontSize = fontSize;
		Rect locationRect = new Rect(0f, 0f, tutorial.normal.background.width * interfaceRatio, tutorial.normal.background.height * interfaceRatio);
		float space = (Screen.width - locationRect.width * 4f) / 5f + locationRect.width;
		locationRect.x += space - locationRect.width;
		// RepeatButton stays true while held. A value of 0 means this is the first frame of the
		// press, so SetLevel runs once; the button then grows 15 px on each side, so 300 wide
		// becomes 330, and stops growing.
		Rect pressedRect = new Rect(locationRect.x - this.buttonsPref[0], locationRect.y - this.buttonsPref[0], locationRect.width + this.buttonsPref[0] * 2f, locationRect.height + this.buttonsPref[0] * 2f);
		if (GUI.RepeatButton(pressedRect, Base.texts[46], tutorial))
		{
			if (this.buttonsPref[0] == 0f)
			{
				this.SetLevel(0, locationRect);
				// Replaces the Tutorial0 name chosen by SetLevel(0) with the stage stored in the
				// tutorial pref.
				this.SetTutorialLocation();
			}
			if (this.buttonsPref[0] < 15f)
			{
				this.buttonsPref[0] = this.buttonsPref[0] + 15f;
			}
		}
		locationRect.x += space;
		float icone_size = locationRect.height / 3f;
		// Records this quest icon's x for the tooltip placement in OnGUI.
		this.firstQuestIsonX = locationRect.x + locationRect.width - icone_size;
		Rect quest_icone = new Rect(this.firstQuestIsonX, locationRect.y, icone_size, icone_size);
		// The quest icon is an invisible button in the location's top-right corner, one third of
		// its height. A click on it cycles the quest and skips the location button that frame.
		if (GUI.Button(quest_icone, string.Empty, this._currentSkin.GetStyle("none")))
		{
			this.ChangeQuest(1);
		}
		else
		{
			pressedRect = new Rect(locationRect.x - this.buttonsPref[1], locationRect.y - this.buttonsPref[1], locationRect.width + this.buttonsPref[1] * 2f, locationRect.height + this.buttonsPref[1] * 2f);
			if (GUI.RepeatButton(pressedRect, Base.texts[47], this._currentSkin.GetStyle("alyaska")))
			{
				if (this.buttonsPref[1] == 0f)
				{
					this.SetLevel(1, locationRect);
				}
				if (this.buttonsPref[1] < 15f)
				{
					this.buttonsPref[1] = this.buttonsPref[1] + 15f;
				}
			}
		}
		// Drawn after the location button so the icon appears above it.
		this.DrawQuestIcon(1, quest_icone);
		locationRect.x += space;
		quest_icone = new Rect(locationRect.x + locationRect.width - icone_size, locationRect.y, icone_size, icone_size);
		if (GUI.Button(quest_icone, string.Empty, this._currentSkin.GetStyle("none")))
		{
			this.ChangeQuest(2);
		}
		else
		{
			pressedRect = new Rect(locationRect.x - this.buttonsPref[2], locationRect.y - this.buttonsPref[2], locationRect.width + this.buttonsPref[2] * 2f, locationRect.height + this.buttonsPref[2] * 2f);
			if (GUI.RepeatButton(pressedRect, Base.texts[48], this._currentSkin.GetStyle("austria")))
			{
				if (this.buttonsPref[2] == 0f)
				{
					this.SetLevel(2, locationRect);
				}
				if (this.buttonsPref[2] < 15f)
				{
					this.buttonsPref[2] = this.buttonsPref[2] + 15f;
				}
			}
		}
		this.DrawQuestIcon(2, quest_icone);
		locationRect.x += space;
		quest_icone = new Rect(locationRect.x + locationRect.width - icone_size, locationRect.y, icone_size, icone_size);
		if (GUI.Button(quest_icone, string.Empty, this._currentSkin.GetStyle("none")))
		{
			this.ChangeQuest(3);
		}
		else
		{
			pressedRect = new Rect(locationRect.x - this.buttonsPref[3], locationRect.y - this.buttonsPref[3], locationRect.width + this.buttonsPref[3] * 2f, locationRect.height + this.buttonsPref[3] * 2f);
			if (GUI.RepeatButton(pressedRect, Base.texts[49], this._currentSkin.GetStyle("canada")))
			{
				if (this.buttonsPref[3] == 0f)
				{
					this.SetLevel(3, locationRect);
				}
				if (this.buttonsPref[3] < 15f)
				{
					this.buttonsPref[3] = this.buttonsPref[3] + 15f;
				}
			}
		}
		this.DrawQuestIcon(3, quest_icone);
	}

	/// <summary>
	/// The background bar is 80% of the label width, and the progress bar is that width times
	/// career/100; with max_w 400 and career 50 the fill is 200. Each bar gets an end cap right
	/// after it.
	/// </summary>
	private void WindowCareer(int windowID)
	{
		float interfaceRatio = Base.interfaceRatio;
		GUIStyle career_lable = this._currentSkin.GetStyle("career_lable");
		float labelH = career_lable.normal.background.height * interfaceRatio;
		float labelW = career_lable.normal.background.width * interfaceRatio;
		float max_w = labelW * 0.8f;
		GUIStyle career_progress = this._currentSkin.GetStyle("career_progress");
		float career_progress_w = max_w * this.career / 100f;
		float career_progress_h = career_progress.normal.background.height * interfaceRatio;
		GUIStyle career_progress_end = this._currentSkin.GetStyle("career_progress_end");
		float career_progress_end_w = career_progress_end.normal.background.width * interfaceRatio;
		float career_progress_end_h = career_progress_end.normal.background.height * interfaceRatio;
		GUIStyle career_full = this._currentSkin.GetStyle("career_full");
		float career_full_w = max_w;
		float career_full_h = career_full.normal.background.height * interfaceRatio;
		GUIStyle career_full_end = this._currentSkin.GetStyle("career_full_end");
		float career_full_end_w = career_full_end.normal.background.width * interfaceRatio;
		float career_full_end_h = career_full_end.normal.background.height * interfaceRatio;
		float posX = 550f * interfaceRatio;
		GUI.Label(new Rect(posX, 0f, career_full_w, career_full_h), string.Empty, career_full);
		GUI.Label(new Rect(posX + career_full_w, 0f, career_full_end_w, career_full_end_h), string.Empty, career_full_end);
		career_lable.fontSize = (int)(100f * interfaceRatio);
		GUI.Label(new Rect(posX, 0f, career_progress_w, career_progress_h), string.Empty, career_progress);
		GUI.Label(new Rect(posX + career_progress_w, 0f, career_progress_end_w, career_progress_end_h), string.Empty, career_progress_end);
		GUI.Label(new Rect(0f, 0f, labelW, labelH), Base.texts[45], career_lable);
		this._currentSkin.GetStyle("career_persent").fontSize = (int)(80f * interfaceRatio);
		// N0 rounds to whole numbers, so 37.6 shows as "38%".
		GUI.Label(new Rect(posX, 0f, career_full_w, career_full_h), this.career.ToString("N0") + "%", this._currentSkin.GetStyle("career_persent"));
	}

	/// <summary>
	/// Writes alignment and font size into the current skin's shared label and button styles.
	/// </summary>
	private void WindowFunction_Message(int windowID)
	{
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.label.fontSize = this.fontSizeMenu;
		GUI.Label(this.rect[8], this.messageBody);
		GUI.skin.button.fontSize = this.fontSizeMenu;
		if (GUI.Button(this.rect[9], "Ok"))
		{
			this.message = false;
			this.tFade = 0f;
		}
	}

	/// <summary>
	/// Opens the modal box in OnGUI, which stays until Ok or the back key clears message.
	/// </summary>
	public void messageBox(string header, string body)
	{
		this.message = true;
		this.messageHeader = header;
		this.messageBody = body;
	}

	/// <summary>
	/// The exitGame flag lets repeated back presses run the shutdown only once. The menu
	/// character's animation is frozen on the model, or on its parent when the model has none,
	/// options are saved, and Application.Quit follows one second later.
	/// </summary>
	private void Prew_Exit_Game()
	{
		if (exitGame)
		{
			return;
		}
		exitGame = true;
		SnowParticleOff();
		GameObject model = Profile._profile.menuCharInstall.curModel;
		if (model.animation != null)
		{
			Profile._profile.menuCharInstall.curModel.animation.enabled = false;
		}
		else
		{
			model.transform.parent.animation.enabled = false;
		}
		this.PlayClick(2);
		Options_menu._options.SaveParameters();
		base.Invoke("Exit_Game", 1f);
	}

	private void Exit_Game()
	{
		Application.Quit();
	}

	/// <summary>
	/// Keeps scrolling after a swipe ends. The step factor falls from 2 by 0.1 about every 0.01 s,
	/// roughly 20 steps; with deltaTouch 10 the total coast is about 10 × 21 = 210.
	/// </summary>
	private IEnumerator EndOfScrool()
	{
		float i = 2f;
		while (i > 0f)
		{
			this.scrollLevelsPosition.x -= this.deltaTouch * i;
			yield return new WaitForSeconds(0.01f);
			i -= 0.1f;
		}
	}

	/// <summary>
	/// Stores the index and scene name, copies that location's quest into reloadInfo.quest, and
	/// arms loading with the pressed rectangle for Update to test on release.
	/// </summary>
	private void SetLevel(int num, Rect rectan)
	{
		this._levelNum = num;
		this._currentLevelToLoad = this._levels[num];
		Base.reloadInfo.quest = Base.reloadInfo.quests[num];
		this.loadLevel = true;
		this.selectedLocation = rectan;
		this.PlayClick(1);
	}

	private void DrawQuestIcon(int num, Rect rectan)
	{
		GUI.backgroundColor = Color.black;
		// The style name comes from questIcons indexed by the location's quest value. The black
		// tint is reset to white afterwards.
		GUI.Label(rectan, string.Empty, this._currentSkin.GetStyle(Base.reloadInfo.questIcons[(int)Base.reloadInfo.quests[num]]));
		GUI.backgroundColor = Color.white;
	}

	/// <summary>
	/// Cycles from 1 to maxQuest and wraps to 1, so with maxQuest 2 the quest goes 1, 2, 1. Zero is
	/// never reached by cycling.
	/// </summary>
	private void ChangeQuest(int num)
	{
		int quest = (int)Base.reloadInfo.quests[num];
		quest++;
		if (quest > Base.reloadInfo.maxQuest)
		{
			quest = 1;
		}
		Base.reloadInfo.quests[num] = (Loder.Quests)quest;
	}

	private void TouchLocations()
	{
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++)
		{
			Touch touch = touches[i];
			// Touch.position is measured from the bottom-left corner, while rect[1] holds GUI
			// coordinates, which start at the top.
			if (touch.position.x > this.rect[1].x)
			{
				if (touch.position.y < this.rect[1].y)
				{
					if (touch.phase == TouchPhase.Moved)
					{
						// Moves within ±3 px per frame are ignored, and larger ones are clamped to
						// ±30. A 45 px move becomes 30 and shifts the scroll by −60.
						if (touch.deltaPosition.x > 3f || touch.deltaPosition.x < -3f)
						{
							this.deltaTouch = Mathf.Clamp(touch.deltaPosition.x, -30f, 30f);
							this.scrollLevelsPosition.x -= this.deltaTouch * 2f;
						}
					}
					else if (touch.phase == TouchPhase.Began)
					{
						this.deltaTouch = 0f;
						// A new touch stops the coast from an earlier swipe.
						base.StopCoroutine("EndOfScrool");
					}
					else if (touch.phase == TouchPhase.Ended && this.deltaTouch != 0f)
					{
						base.StartCoroutine("EndOfScrool");
					}
				}
			}
		}
	}

	/// <summary>
	/// Halves both music sources, sets Play directly because SetStatus would not block it, saves
	/// the location and stops the store's coroutines before SplashScreen loads the chosen scene.
	/// </summary>
	private void LoadLocation()
	{
		base.Invoke("InvCheckNextClip", 0.4f);
		this.toolTopIcon = false;
		MusicController.audioSources[0].volume *= 0.5f;
		MusicController.audioSources[1].volume *= 0.5f;
		this.status = Main_menu_start.Status.Play;
		this.SaveParameters();
		Options_menu._options.enabled = false;
		Store._store.enabled = false;
		Store._store.StopAllCoroutines();
		SplashScreen splash = base.GetComponent<SplashScreen>();
		splash.levelToLoad = this._currentLevelToLoad;
		splash.StartSplash();
		this.PlayClick(2);
	}

	private void InvCheckNextClip()
	{
		this.music.CheckNextClip();
	}

	public void MenuOff()
	{
		base.enabled = false;
	}

	private void SaveParameters()
	{
		// Stores the location index, 0 to 3.
		PlayerPrefs.SetInt("flank", this._levelNum);
	}

	private void SetTutorialLocation()
	{
		// A missing key defaults to 1, and a stored value outside 1–3 is rewritten as 1. For
		// example, 5 becomes 1 and loads Tutorial0.
		int currentPref = PlayerPrefs.GetInt("tutorial", 1);
		if (currentPref < 1 || currentPref > 3)
		{
			PlayerPrefs.SetInt("tutorial", 1);
			currentPref = 1;
		}
		if (currentPref == 1)
		{
			this._currentLevelToLoad = "Tutorial0";
		}
		else if (currentPref == 2)
		{
			this._currentLevelToLoad = "Tutorial1";
		}
		else
		{
			this._currentLevelToLoad = "Tutorial2";
		}
	}

	public void PlayClick(int num)
	{
		// Any num other than 1 plays click2.
		this.audio.clip = ((num != 1) ? this.click2 : this.click1);
		this.audio.Play();
	}

	public void SetStatus(Main_menu_start.Status st)
	{
		// Play is final: once set, SetStatus no longer changes status.
		if (this.status != Main_menu_start.Status.Play)
		{
			this.status = st;
		}
	}

	private void SelectSnowParticle()
	{
		// Random.Range with ints excludes the maximum, so it returns 0–9. Values below 4 give a
		// 40% chance of particle 0 alone; otherwise particles 1 and 2 turn on.
		if (UnityEngine.Random.Range(0, 10) < 4)
		{
			this.snowParticles[0].SetActive(true);
		}
		else
		{
			this.snowParticles[1].SetActive(true);
			this.snowParticles[2].SetActive(true);
		}
		// A stored quality of 3 adds particle 3 on top of either choice.
		if (PlayerPrefs.GetInt("quality", 0) == 3)
		{
			this.snowParticles[3].SetActive(true);
		}
	}

	private void SnowParticleOff()
	{
		foreach (GameObject part in this.snowParticles)
		{
			if (part.activeSelf)
			{
				part.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The score adds opened boards, jumpAbility·10, tricks·2, (maxQuest−1)·6 and totalMoney/2702
	/// using long integer division. With 3 boards, jump 1, 5 tricks, maxQuest 2 and 27020 money,
	/// the result is 3+10+10+6+10 = 39.
	/// </summary>
	public void CareerCalculate()
	{
		this.career = Base.Instance.boards.Count(board => board.isOpened);
		this.career += Base.profile.jumpAbility * 10f;
		this.career += Base.profile.tricks * 2;
		this.career += (Base.reloadInfo.maxQuest - 1) * 6;
		this.career += Base.profile.totalMoney / 2702L;
	}

	private void CancelToolTip()
	{
		this.toolTopIcon = false;
	}

	/// <summary>
	/// Set in Start and cleared in OnDestroy.
	/// </summary>
	public static Main_menu_start _mainMenu;

	/// <summary>
	/// Seconds for each panel slide in and out.
	/// </summary>
	private const float duration = 1f;

	private GUISkin _currentSkin;

	public MusicController music;

	[NonSerialized]
	public bool _Options_window;

	[NonSerialized]
	public bool _Help_window;

	[NonSerialized]
	public bool _Store_window;

	[NonSerialized]
	public bool _Profile_window;

	public GameObject _BackGround_fade;

	public float startTime;

	private float startTimeBack;

	private float deltaTouch;

	public bool _toMenu;

	public bool _window2_ToMenu_allGroup;

	/// <summary>
	/// Gates Update and OnGUI; the menu draws and reacts only in None or Menu.
	/// </summary>
	public Main_menu_start.Status status;

	private int _levelNum;

	private string _currentLevelToLoad;

	[HideInInspector]
	public int fontSizeMenu;

	private bool loadLevel;

	private Rect selectedLocation;

	/// <summary>
	/// Scene names indexed by location number in SetLevel and by the "flank" pref.
	/// </summary>
	private readonly string[] _levels = new string[]
	{
	"Tutorial0",
	"flank1",
	"flank2",
	"flank4"
	};

	private bool toolTopIcon = true;

	/// <summary>
	/// Current press growth in pixels for each of the four location buttons. Zero means the button
	/// is not held.
	/// </summary>
	private float[] buttonsPref = new float[4];

	[HideInInspector]
	public float back_button_panel_h;

	[HideInInspector]
	public AudioClip click1;

	[HideInInspector]
	public AudioClip click2;

	public GameObject[] snowParticles;

	private Rect leftTouchZone;

	private string iconAchives;

	private bool message;

	private string messageHeader = string.Empty;

	private string messageBody = string.Empty;

	private Vector2 scrollLevelsPosition = Vector2.zero;

	/// <summary>
	/// Layout rectangles: 0 top panel, 1 locations, 2 career, 3 message box, 8 and 9 message
	/// contents, 12 repair button.
	/// </summary>
	private readonly Rect[] rect = new Rect[16];

	public Texture frozen;

	public Texture decoration;

	/// <summary>
	/// Alpha of the full-screen frozen overlay; 0 hides it.
	/// </summary>
	private float tFade;

	/// <summary>
	/// Career percentage from CareerCalculate, drawn as the bar width and the label.
	/// </summary>
	private float career;

	private Texture toolTip;

	private float firstQuestIsonX;

	private bool repair;

	private bool showSocial;

	private bool exitGame;

	public enum Status
	{
		None,
		Menu,
		Options,
		Store,
		Play,
		Profile,
		Help,
		Send,
		Achives
	}
}
