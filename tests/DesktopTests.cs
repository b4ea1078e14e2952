using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using StandIn;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The desktop menu, the ads and sign-in, the debug tools and the small scene scripts.</summary>
public class DesktopTests
{
	/// <summary>The phone menu reads the game's data, then the desktop menu starts.</summary>
	static Host Desktop(string dataDir = null)
	{
		Host host = TestHost.Start(dataDir);
		host.Do("wait 1", "load MainMenu", "wait 0.5");
		return host;
	}

	static void Settings(Host host, int times)
	{
		// Each press moves the menu one page, and the 0.3 s wait lets that page appear before the
		// next press. From the track page, 1 press shows difficulty, 2 show controls, 3 show the
		// scores and 4 wrap back to the tracks, as the first test walks through.
		for (int i = 0; i < times; i++) host.Do("press Settings", "wait 0.3");
	}

	static bool Shown(string part) { return GameObject.FindWithTag("Player").transform.Find(part).GetComponent<SkinnedMeshRenderer>().enabled; }
	/// <summary>
	/// Whole minutes and whole seconds, with the fraction dropped: 125.7 gives (int)125.7 = 125,
	/// then 125 / 60 = 2 and 125 % 60 = 5, so "02:05".
	/// </summary>
	static string Clock(float seconds) { return string.Format("{0:00}:{1:00}", (int)seconds / 60, (int)seconds % 60); }
	/// <summary>
	/// Tests compare this count with 1 to prove that a logged service call happened exactly once.
	/// </summary>
	static int LogLines(string text) { return TestHost.Logged(text).Length; }
	static int Count(string id) { return LogLines("PlayGames event " + id + " +1"); }
	/// <summary>
	/// Reflection sets Advert's private static showQty, so the next menu load can stand at any
	/// count without loading the menu that many times. If the field is renamed, GetField returns
	/// null and SetValue throws.
	/// </summary>
	static void ShowQty(int n) { typeof(Advert).GetField("showQty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, n); }

	// ---------------------------------------------------------------- desktop menu

	[Fact]
	public void TheSettingsButtonCyclesTrackDifficultyControlsAndScores()
	{
		Host host = Desktop();
		// The menu opens on the track page with Tutorial selected.
		Assert.Equal("selected", host.Find("Tutorial").Value);
		Settings(host, 1);
		Assert.Equal("selected", host.Find("Beginner_lit").Value);
		host.Do("press Professional", "frames 1");
		Assert.Equal("selected", host.Find("Professional_lit").Value);
		// Picking a difficulty also draws its description. Single fails if no label, or more than
		// one, starts with "Prof".
		Assert.StartsWith("Professional freerider.", GUI.LastPass.Single(c => c.Kind == "Label" && c.Text.StartsWith("Prof")).Text);
		Settings(host, 1);
		host.Do("press Accelerator", "press Game messages", "frames 1");
		Assert.Equal("selected", host.Find("Accelerator_lit").Value);
		// A single press leaves Game messages off.
		Assert.Equal("off", host.Find("Game messages").Value);
		Settings(host, 2);
		// Two more presses pass the scores and come back to the track page, where Alaska is
		// offered.
		Assert.NotNull(host.Find("Alaska"));
	}

	[Theory]
	[InlineData("Japan", 1, "flank2", 2)]
	[InlineData("Tutorial", 4, "Tutorial2", 0)]
	[InlineData("Tutorial", 9, "Tutorial0", 0)]
	public void PlaySavesTheChoicesAndLoadsTheChosenTrackThroughTheSplash(string track, int tutorial, string level, int flank)
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		// The tutorial pref is set after the first scene and before the menu loads, so the menu
		// reads it. The rows show how it picks the stage: 4 loads Tutorial2 and 9 loads Tutorial0.
		PlayerPrefs.SetInt("tutorial", tutorial);
		host.Do("load MainMenu", "wait 0.5", "press " + track, "press Settings", "wait 0.3", "press Advanced", "press Settings", "wait 0.3",
			"press Accelerator", "press Game messages", "press Play", "wait 1");
		// Advanced saves Complexity 1, the track saves flank (0 for Tutorial, 2 for Japan),
		// Accelerator saves Controls 1 and Game messages off saves messages 0. Using -1 as the
		// default makes a missing key fail.
		Assert.Equal(new[] { 1, flank, 1, 0 }, new[] { "Complexity", "flank", "Controls", "messages" }.Select(k => PlayerPrefs.GetInt(k, -1)));
		// Right after Play, the loading splash is drawn while MainMenu is still the loaded level.
		// The chosen level replaces it only after the 8 s wait.
		Assert.Contains(GUI.LastPass, c => c.Kind == "Texture" && c.Text.StartsWith("Loading"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		host.Do("wait 8");
		Assert.Equal(level, Application.loadedLevelName);
		Assert.NotNull(Loder.rider);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ClearAllSavedWipesThePrefsAndThePhotosOrSaysWhyNot(bool photos)
	{
		// A fresh data folder keeps the photo and the prefs to this test alone.
		string dir = TestHost.NewFolder();
		string shot = Path.Combine(dir, "Photos", "shot_1.png");
		if (photos)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(shot));
			File.WriteAllText(shot, "x");
		}
		Host host = Desktop(dir);
		PlayerPrefs.SetInt("flank", 2);
		// Three presses reach the scores page, which holds Clear all saved.
		Settings(host, 3);
		host.Run("press Clear all saved");
		Assert.False(PlayerPrefs.HasKey("flank"));
		Assert.False(File.Exists(shot));
		// When there are photos, they are deleted and no Photos text appears. When there are none,
		// CursorController draws a text mentioning Photos, which is the "why not" in the test's
		// name.
		Assert.Equal(!photos, GUI.LastPass.Any(c => c.Owner == "CursorController" && c.Text.Contains("Photos")));
	}

	[Fact]
	public void TheMKeySwitchesTheRiderAndPlaySavesIt()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		// Jessie is saved before the menu loads, so the menu starts with the woman's board and
		// body shown.
		PlayerPrefs.SetString("model", "Jessie");
		host.Do("load MainMenu", "wait 0.5");
		Assert.Equal(new[] { false, false, true, true }, new[] { "board_man", "body_men", "board_woman", "body_woman" }.Select(Shown));
		host.Run("key M");
		Assert.Equal(new[] { true, true, false, false }, new[] { "board_man", "body_men", "board_woman", "body_woman" }.Select(Shown));
		// M only swaps the meshes that are shown. The model pref becomes Jackson only when Play is
		// pressed.
		Assert.Equal("Jessie", PlayerPrefs.GetString("model"));
		host.Run("press Play");
		Assert.Equal("Jackson", PlayerPrefs.GetString("model"));
	}

	[Fact]
	public void AFinishedRunIsReportedAndItsFiguresShowInTheBestScores()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		PlayerPrefs.SetInt("flank", 1);
		// The quest is set before the level loads, because the level reads it at its start.
		Base.reloadInfo.quest = Loder.Quests.Time;
		host.Do("load flank1", "wait 0.5", "key Space");
		EndScore score = GameObject.Find("Finish").GetComponent<EndScore>();
		// The loop steps one frame at a time for at most a minute of game time (60 / FrameTime
		// frames), until the finish enables EndScore.
		for (int i = 0; i < 60 / Engine.FrameTime && !score.enabled; i++) host.Frames(1);
		Assert.True(score.enabled);
		float time = CursorController.cursorController.best.flankTime;
		Assert.Equal(1, Count("EVENT_ID_LEVEL_FINISHED"));
		// The location board gets the best time in whole milliseconds, truncated: 23.4567 s
		// reports (long)23456.7 = 23456.
		Assert.Equal(1, LogLines("Social.ReportScore LEADERBOARD_ID_LOCATION_1 " + (long)(time * 1000)));
		Assert.Equal(1, LogLines("Social.ReportScore LEADERBOARD_ID_LEVELS_FINISHED 1"));

		host.Do("load MainMenu", "wait 0.5");
		Settings(host, 3);
		string text = GUI.LastPass.Single(c => c.Text.StartsWith("Best time:")).Text;
		// Both figures use Clock's mm:ss format, and the two spaces after each colon match the
		// label as it is drawn.
		Assert.StartsWith("Best time:  " + Clock(time) + "\nAll flying time:  " + Clock(PlayerPrefs.GetFloat("timeFly")), text);
	}

	[Fact]
	public void ExitHidesTheSceneAndQuits()
	{
		Host host = Desktop();
		GameObject back = GameObject.Find("/Back");
		host.Run("press Exit");
		Assert.Null(GameObject.FindWithTag("Player"));
		Assert.False(back.renderer.enabled);
		Assert.Null(GameObject.Find("/Main_menu_particle"));
		host.Run("wait 0.2");
		// Quit is checked only after a 0.2 s wait that follows the press.
		Assert.True(host.Quit);
	}

	// ---------------------------------------------------------------- ads and sign-in

	static readonly Advert.Banner[] Banners =
	{
		new Advert.Banner { Name = "old.png", Priority = 0, Url = "https://shop.example/old" },
		new Advert.Banner { Name = "sale.png", Priority = 1, Url = "https://shop.example/sale" },
		new Advert.Banner { Name = "winter.png", Priority = 3, Url = "https://shop.example/winter" }
	};

	/// <summary>The ad server's folder in the data folder's web folder: its settings file (unless null) and banners.</summary>
	static string AdServer(string settings = null, params Advert.Banner[] banners)
	{
		string dir = TestHost.NewFolder();
		string ads = Path.Combine(dir, "web", "ads.example", "resources", "advert");
		Directory.CreateDirectory(ads);
		// Both branches write the same file, so when banners are given, their serialized array
		// replaces any settings text. Callers therefore pass one or the other, and passing neither
		// leaves no settings file.
		if (settings != null) File.WriteAllText(Path.Combine(ads, "adv_settings.xml"), settings);
		if (banners.Length > 0)
			using (var file = File.Create(Path.Combine(ads, "adv_settings.xml")))
				new XmlSerializer(typeof(Advert.Banner[])).Serialize(file, banners);
		// Every banner's image is written whatever the list holds. A listed name from Banners
		// therefore always has a file, and unlisted banners are simply never chosen.
		foreach (Advert.Banner b in Banners)
		{
			// A PNG's signature and header: 320x50.
			var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 64, 0, 0, 0, 50 };
			File.WriteAllBytes(Path.Combine(ads, b.Name), png);
		}
		return dir;
	}

	[Fact]
	public void ShowAdOnStartSignsInAndTheSocialButtonsOpenTheBoards()
	{
		// Reaching the menu through TestHost.Menu must already have initialised ads and logged the
		// placeholder event once.
		Host host = TestHost.Menu();
		Assert.True(Advertisement.isInitialized);
		Assert.Equal(1, Count("EVENT_ID_PLACEHOLDER"));
		host.Run("press button_social");
		foreach (string icon in new[] { "icon_leaderboard", "icon_achievement" })
		{
			// The icon's lower edge: its top lies under the social button.
			Rect r = host.Find(icon).Rect;
			// GUI rects count y from the top and touches count it from the bottom, so
			// Screen.height - yMax is the icon's lower edge and +10 moves 10 px inside it: with a
			// 720 px screen and yMax 300, the touch lands at y 430.
			host.Touch(new Vector2(r.center.x, Screen.height - r.yMax + 10), 0);
		}
		Assert.Equal(1, LogLines("Social.ShowLeaderboardUI"));
		Assert.Equal(1, LogLines("Social.ShowAchievementsUI"));
	}

	[Fact]
	public void TheThirdMenuShowsTheBannerAndAClickOpensItsUrl()
	{
		// Only old (priority 0) and winter (priority 3) are listed, so winter is the only banner
		// that can be shown. Together with the first scene, the two loads make three menus.
		Host host = TestHost.Start(AdServer(null, Banners[0], Banners[2]));
		host.Do("wait 1", "load Menu", "wait 1", "load Menu", "wait 1.4");
		GameObject advert = GameObject.Find("Advert");
		// At 1.4 s the banner still sits at z -1; 0.2 s later it has moved to z 6.
		Assert.Equal(-1f, advert.transform.localPosition.z);
		host.Run("wait 0.2");
		Assert.Equal(6f, advert.transform.localPosition.z);
		Texture tex = advert.renderer.material.mainTexture;
		Assert.Equal("winter.png", tex.name);
		Assert.Equal(320, tex.width);
		Assert.Equal(1, Count("YOUR_BANNER_SHOWN_EVENT_ID"));
		// On the 1280x720 screen, a touch at the centre hits the banner, and after the click the
		// Advert object is removed.
		host.Run("touch 640 360");
		Assert.Equal("https://shop.example/winter", Engine.LastOpenedUrl);
		Assert.Equal(1, Count("YOUR_BANNER_CLICKED_EVENT_ID"));
		Assert.Null(GameObject.Find("Advert"));
	}

	[Theory]
	[InlineData(20, true)]
	[InlineData(21, false)]
	public void AMenuLoadsCountShowsAVideoWhenEvenUpToTwentyAndNoAdAfter(int count, bool video)
	{
		Host host = TestHost.Start(AdServer(null, Banners));
		// Setting the counter to count - 1 makes this one load the count-th. At 20 a video shows,
		// at 21 nothing does, and no banner appears in either case.
		ShowQty(count - 1);
		host.Do("load Menu", "wait 2");
		Assert.Equal(video, LogLines("Advertisement.Show video") == 1);
		Assert.Equal(0, Count("YOUR_BANNER_SHOWN_EVENT_ID"));
	}

	[Fact]
	public void TheBannerIsChosenByPriorityAndNeverAtZero()
	{
		Host host = TestHost.Start(AdServer(null, Banners));
		for (int i = 0; i < 12; i++)
		{
			// Resetting the counter to 2 before each load makes every one of the 12 loads a banner
			// load.
			ShowQty(2);
			host.Do("load Menu", "wait 1.6");
		}
		// Each banner's count is the number of log lines naming its advert/ path, which the WWW
		// request logs with its URL.
		int[] picks = Banners.Select(b => LogLines("advert/" + b.Name)).ToArray();
		Assert.Equal(0, picks[0]);
		// Sale must be picked at least once and strictly fewer times than winter. The sum of 12
		// shows that every load picked exactly one banner.
		Assert.InRange(picks[1], 1, picks[2] - 1);
		Assert.Equal(12, picks.Sum());
	}

	[Theory]
	[InlineData(null, "ERROR Cant read adv_settings.xml from server.")]
	[InlineData("<Banner", "ERROR Serialization error read adv_settings.xml.")]
	[InlineData("<ArrayOfBanner />", "ERROR No textures in adv_settings list.")]
	[InlineData("<ArrayOfBanner><Banner><Name>gone.png</Name><Priority>1</Priority></Banner></ArrayOfBanner>", "WARNING unable to load texture by url")]
	public void ABadSettingsFileOrBannerShowsNoBanner(string settings, string line)
	{
		// The rows cover no file, malformed XML, an empty list and a listed banner with no image
		// file. Each must log its own line and leave the banner at z -1 with no shown event.
		Host host = TestHost.Start(AdServer(settings));
		ShowQty(2);
		host.Run("load Menu");
		host.Run("wait 2");
		Assert.Contains(line, Engine.Log);
		Assert.Equal(-1f, GameObject.Find("Advert").transform.localPosition.z);
		Assert.Equal(0, Count("YOUR_BANNER_SHOWN_EVENT_ID"));
	}

	// ---------------------------------------------------------------- debug tools

	static Host DebugLevel()
	{
		// The debug flag is what puts the DebugCamera into the level.
		Host host = TestHost.Start(debug: true);
		host.Run("wait 1");
		PlayerPrefs.SetInt("flank", 1);
		host.Do("load flank1", "wait 0.5");
		return host;
	}

	static DebugCamera DebugCam { get { return GameObject.Find("DebugCamera").GetComponent<DebugCamera>(); } }

	[Fact]
	public void DebugCameraLooksMovesShowsItsSlidersAndJumpsToTheSpawn()
	{
		Host host = DebugLevel();
		Transform cam = DebugCam.transform;
		// A 200 px drag to the right over 0.2 s must turn the camera by 20 to 60 degrees about y.
		host.Run("swipe 640 360 840 360 0.2");
		Assert.InRange(cam.eulerAngles.y, 20, 60);
		Vector3 from = cam.position;
		Vector3 forward = cam.forward;
		host.Run("key W 0.5");
		// Holding W for half a second must carry the camera 8 to 12 units along the direction it
		// faced before the move.
		Assert.InRange(Vector3.Dot(cam.position - from, forward), 8, 12);
		host.Run("key F1");
		Assert.Equal(2, GUI.LastPass.Count(c => c.Kind == "Slider" && c.Owner == "DebugCamera"));
		// After Ctrl+T the camera sits exactly 5 units above the spawn point Loder chose, and the
		// rider is within 1 unit of that point.
		host.Do("wait 2", "key LeftControl+T");
		Vector3 spawn = GameObject.Find("/Spawn").GetComponent<Loder>().choisen.position;
		Assert.Equal(spawn + Vector3.up * 5, cam.position);
		Assert.True(Vector3.Distance(spawn, Loder.rider.transform.position) < 1);
	}

	[Theory]
	[InlineData("LeftControl+KeypadPlus", 0.51f, 0)]
	[InlineData("LeftControl+KeypadMinus", -0.51f, 0)]
	[InlineData("RightControl+KeypadPlus", 0, 0.51f)]
	[InlineData("LeftControl+RightControl+KeypadPlus", 0, 0)]
	public void TheLightKeysTuneTheIntensityWithLeftCtrlAndTheRangeWithRightCtrl(string keys, float intensity, float range)
	{
		Host host = DebugLevel();
		// Each key combination is held for 1 s from intensity 1 and range 10: Left Ctrl with plus
		// or minus changes the intensity by about 0.51, Right Ctrl changes the range, and both
		// Ctrl keys together change nothing.
		host.Run("key " + keys + " 1");
		Assert.Equal(1 + intensity, DebugCam.light.intensity, 3);
		Assert.Equal(10 + range, DebugCam.light.range, 3);
	}

	[Theory]
	[InlineData("A", 10, 25)]
	[InlineData("D", 335, 350)]
	public void MoveDebugStepsTheAnimationAndTurnsTheRiderWithAOrD(string key, float from, float to)
	{
		Host host = DebugLevel();
		Assert.True(Loder.rider.animation.IsPlaying("idle_R"));
		// The rider starts in idle_R. A turns it to 10 to 25 degrees, and D turns it to 335 to
		// 350, that is -25 to -10.
		host.Do("key " + key);
		Assert.InRange(Loder.rider.transform.eulerAngles.y, from, to);
	}

	// ---------------------------------------------------------------- scene scripts

	[Fact]
	public void TheSmallSceneScriptsRunWhereTheScenesPutThem()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		PlayerPrefs.SetInt("flank", 1);
		foreach (string scene in new[] { "flank1", "flank3" })
		{
			Base.reloadInfo.quest = Loder.Quests.Time;
			host.Do("load " + scene, "wait 0.5", "key Space", "wait 2");
			Transform board = GameObject.Find("Billboard_0").transform;
			// A dot product above 0.999 means the billboard faces the camera to within about 2.6
			// degrees.
			Assert.True(Vector3.Dot(board.forward, (Camera.main.transform.position - board.position).normalized) > 0.999f);
			// Only flank3 gives the house the Mobile/Diffuse shader. In flank1 the shader is null,
			// and ?. passes that null through instead of throwing.
			Assert.Equal(scene == "flank3" ? "Mobile/Diffuse" : null, GameObject.Find("House").renderer.material.shader?.name);
		}
		host.Do("load MainMenu", "wait 0.5");
		// The menu's back plane is scaled to the screen's aspect ratio: 0.291 * 1280 / 720 is
		// about 0.517.
		Assert.Equal(0.291f * 1280 / 720, GameObject.Find("/Back").transform.localScale.x, 3);
	}
}
