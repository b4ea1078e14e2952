/*
 * Drives the menu scenes through a Host, each test starting a launch or relaunching one, then
 * issuing text commands such as press, wait, swipe and touch, and checking PlayerPrefs, the static
 * game state in Base, the saved profile and board files and the engine's log. Launch state is
 * shared only through the data folder and PlayerPrefs. Calling
 * TestHost.Menu(Application.persistentDataPath) relaunches on the folder of the previous launch.
 * Changes made directly to Base.profile or the boards reach the next launch only through
 * SaveAndRestart, which writes them to disk first.
 */
using System;
using System.Linq;
using UnityEngine;
using StandIn;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstStartWritesDefaultsAndSlidesTheMenuIn()
	{
		Host host = TestHost.Start(language: SystemLanguage.Russian);
		// Three seconds covers the first-start step and the slide-in, after which the defaults
		// must already be in PlayerPrefs.
		host.Run("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("First_start"));
		Assert.Equal(1, PlayerPrefs.GetInt("quality"));
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.Equal(Main_menu_start.Status.Menu, Main_menu_start._mainMenu.status);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NextStartSkipsTheFirstStartStep()
	{
		// The first launch writes the profile and First_start. The quality set next must then
		// survive the relaunch on the same folder, so the second start must not write the defaults
		// again.
		TestHost.Menu();
		PlayerPrefs.SetInt("quality", 3);
		Host host = TestHost.Start(Application.persistentDataPath);
		// This waits half as long as the first-start test, so the menu has to reach Menu status
		// sooner without the first-start step.
		host.Run("wait 1.5");
		Assert.Equal(Main_menu_start.Status.Menu, Main_menu_start._mainMenu.status);
		Assert.Equal(3, PlayerPrefs.GetInt("quality"));
	}

	[Fact]
	public void ProfileAndBoardsAreSavedLoadedAndTakeAFinishedRunsIncomeAndDamage()
	{
		TestHost.Menu();
		Assert.Null(Saver.BinaryLoad(Base.fileProfile)); // encrypted, not plain binary
		Assert.Equal("Rider", Saver.DecryptBinaryLoad<Base.MainData>(Base.fileProfile).name);
		// A fresh folder holds 15 boards at 1000 HP.
		Assert.Equal(15, ((Base.Board[])Saver.BinaryLoad(Base.fileBoards)).Count(b => b.HP == 1000));
		int money = Base.profile.money;
		Base.profile.name = "Anna";
		// These two keys carry a finished run's results into the next launch: 500 is added to the
		// money and 300 is taken from the board, so 1000 becomes 700. Both keys are then reset to
		// 0.
		PlayerPrefs.SetInt("Income", 500);
		PlayerPrefs.SetInt("Damag", 300);
		TestHost.SaveAndRestart();
		Base.MainData saved = Saver.DecryptBinaryLoad<Base.MainData>(Base.fileProfile);
		Assert.Equal(("Anna", money + 500, 700), (saved.name, saved.money, saved.currentBoard.HP));
		// The damage lands on the board list too, not only on the profile's copy of the current
		// board.
		Assert.Equal(700, ((Base.Board[])Saver.BinaryLoad(Base.fileBoards))[0].HP);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Income"), PlayerPrefs.GetInt("Damag")));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(SystemLanguage.English, "Career", "Student", "CONTROLS")]
	[InlineData(SystemLanguage.Russian, "Карьера", "Ученик", "УПРАВЛЕНИЕ")]
	public void TextsAchievementsAndHelpAreReadInTheSystemLanguage(SystemLanguage language, string career, string achievement, string help)
	{
		Host host = TestHost.Menu(language: language);
		Assert.NotNull(host.Find(career));
		Assert.Equal(achievement, Base.achivments[0].name);
		// Opens the help window and scrolls it before its text is checked.
		host.Do("press button_info", "wait 2", "swipe 640 100 640 500 1", "wait 1");
		Assert.StartsWith(help, Options_menu._options.helpText);
		Assert.NotNull(host.Find(Options_menu._options.helpText));
	}

	[Fact]
	public void AQuestIconTapStepsItsQuestAndLoadsNoLocation()
	{
		TestHost.Menu();
		Base.profile.totalLevelFinished = 11;
		Host host = TestHost.SaveAndRestart();
		// Index 1 of the quests is the one the two presses step.
		int before = (int)Base.reloadInfo.quests[1];
		host.Do("press none", "press none", "wait 1");
		// The expected value cycles within 1 to 3. For example, 2 gives (2 + 1) % 3 + 1 = 1, and 3
		// gives (3 + 1) % 3 + 1 = 2.
		Assert.Equal((before + 1) % 3 + 1, (int)Base.reloadInfo.quests[1]);
		Assert.Equal(Main_menu_start.Status.Menu, Main_menu_start._mainMenu.status);
	}

	[Theory]
	[InlineData(3, 1)]
	[InlineData(10, 2)]
	[InlineData(20, 3)]
	[InlineData(40, 4)]
	[InlineData(70, 5)]
	[InlineData(71, 6)]
	public void QuestsOfferedRiseWithFinishedLevels(int finished, int maxQuest)
	{
		TestHost.Menu();
		Base.profile.totalLevelFinished = finished;
		TestHost.SaveAndRestart();
		// According to the data rows, 3 finished levels give 1 quest, 10 give 2, 20 give 3, 40
		// give 4, 70 give 5 and 71 give 6.
		Assert.Equal(maxQuest, Base.reloadInfo.maxQuest);
		// Every offered quest from index 1 on lies between 1 and maxQuest. Index 0 is left out.
		Assert.All(Base.reloadInfo.quests.Skip(1), q => Assert.InRange((int)q, 1, maxQuest));
		// A single max-quest achievement is logged whenever more than one quest is offered, and
		// none at one.
		Assert.Equal(maxQuest > 1, TestHost.Logged("ACHIEVEMENT_ID_MAX_QUEST_" + maxQuest).Length == 1);
	}

	[Theory]
	[InlineData("Alaska", 1, "flank1", 1)]
	[InlineData("Tutorial", 2, "Tutorial1", 0)]
	[InlineData("Tutorial", 7, "Tutorial0", 0)]
	public void ALocationTapLoadsItsLevelThroughTheSplash(string location, int tutorial, string level, int slot)
	{
		Host host = TestHost.Menu();
		// The tutorial stage decides the level. Alaska at stage 1 loads flank1 into slot 1, the
		// Tutorial location at stage 2 loads Tutorial1, and at stage 7 it loads Tutorial0 with
		// slot 0.
		PlayerPrefs.SetInt("tutorial", tutorial);
		host.Do("press " + location, "wait 0.5");
		Assert.NotNull(host.Find("Loading9x16_control3"));
		Assert.Equal(level, Main_menu_start._mainMenu.GetComponent<SplashScreen>().levelToLoad);
		Assert.Equal(slot, PlayerPrefs.GetInt("flank"));
		Assert.Equal(Main_menu_start.Status.Play, Main_menu_start._mainMenu.status);
	}

	[Fact]
	public void AMenuTapWithAWornBoardOffersItsRepairAtTheMissingHP()
	{
		TestHost.Menu();
		// Taking 1000 HP leaves the equipped board at 0 after the relaunch, so a full repair costs
		// 1000.
		PlayerPrefs.SetInt("Damag", 1000);
		Host host = TestHost.Menu(Application.persistentDataPath);
		int money = Base.profile.money;
		// Board 1 looked at in the store last, board 0 equipped.
		host.Do("press button_shop", "wait 2", "swipe 900 400 800 400 0.2", "wait 4", "press Back_Button", "wait 2");
		Assert.Equal(1, Store._store.boardChildIndex);
		// The repair offer stays hidden until the screen is touched.
		Assert.Null(host.Find("Repair"));
		host.Do("touch 640 360", "press Repair", "wait 1");
		// The repair goes to board 0, the equipped one, even though board 1 was the last one shown
		// in the store.
		Assert.Equal((1000, 1000), (Base.profile.currentBoard.HP, Base.Instance.boards[0].HP));
		Assert.Equal((money - 1000, 1000), (Base.profile.money, Base.profile.totalMoneyRepair));
		Assert.Single(TestHost.Logged("ACHIEVEMENT_ID_REPAIR_1000"));
	}

	[Fact]
	public void CareerCountsBoardsJumpTricksQuestsAndEarnings()
	{
		TestHost.Menu();
		Base.Instance.boards[5].isOpened = true;
		Base.profile.jumpAbility = 0.3f;
		Base.profile.tricks = 4;
		Base.profile.totalLevelFinished = 11;
		// 27020 / 2702 gives 10, so the terms add up to 2 + 3 + 8 + 12 + 10 = 35.
		Base.profile.totalMoney = 27020;
		Host host = TestHost.SaveAndRestart();
		Assert.NotNull(host.Find("35%")); // 2 boards + 3 + 4*2 + (3-1)*6 + 27020/2702
	}

	[Theory]
	[InlineData(5, true)]
	[InlineData(6, false)]
	public void HelpOpensByItselfBackInTheMenuAfterTheFifthFinishedLevel(int finished, bool opens)
	{
		Host host = TestHost.Menu();
		Base.profile.totalLevelFinished = finished;
		// Back from a level: its splash has taken the menu camera away, the music is kept.
		UnityEngine.Object.Destroy(Camera.main.gameObject);
		// Reloading scene 0 stands for the return to the menu from a level.
		Application.LoadLevel(0);
		host.Run("wait 3");
		// With 5 finished levels the help opens by itself, and with 6 it does not.
		Assert.Equal(opens, Main_menu_start._mainMenu._Help_window);
	}

	[Fact]
	public void EscapeSavesTheOptionsAndLeavesTheGame()
	{
		Host host = TestHost.Menu(language: SystemLanguage.Russian);
		host.Do("key Escape", "wait 0.5");
		Assert.False(host.Quit);
		// The -1 default tells an unwritten Controls key apart from 0. The options are written at
		// once, but the quit comes only after a further wait.
		Assert.Equal((2, 0, 1), (PlayerPrefs.GetInt("Controls", -1), PlayerPrefs.GetInt("language"), PlayerPrefs.GetInt("quality")));
		host.Run("wait 1");
		Assert.True(host.Quit);
	}

	[Fact]
	public void StoreTurnsSelectsBuysEquipsRepairsAndSavesOnLeaving()
	{
		TestHost.Menu();
		// After the relaunch the equipped board is at 700, so Repair costs 300. Buying board 1
		// ("Hell") then costs 1500.
		PlayerPrefs.SetInt("Damag", 300);
		Host host = TestHost.Menu(Application.persistentDataPath);
		int money = Base.profile.money;
		host.Do("press button_shop", "wait 2", "press Repair", "swipe 900 400 800 400 0.2", "wait 4");
		Assert.NotNull(host.Find("Hell"));
		host.Do("press Buy", "frames 1", "press Equip", "frames 1");
		Assert.NotNull(host.Find("Equipped"));
		host.Do("press Back_Button", "wait 2");
		Base.Board[] boards = (Base.Board[])Saver.BinaryLoad(Base.fileBoards);
		Base.MainData saved = Saver.DecryptBinaryLoad<Base.MainData>(Base.fileProfile);
		Assert.Equal((1000, true), (boards[0].HP, boards[1].isOpened));
		// The saved files reflect the store only after Back_Button, and board 1 becomes the
		// current board.
		Assert.Equal((money - 300 - 1500, 1, 300), (saved.money, saved.currentBoard.number, saved.totalMoneyRepair));
	}

	[Fact]
	public void BuyingABoardReportsTheTierOfBoardsOwned()
	{
		TestHost.Menu();
		// Opens eight boards, 7 through 14. The purchase brings the opened count to 10, so exactly
		// one BOARDS_10 report is expected.
		for (int i = 7; i < 15; i++) Base.Instance.boards[i].isOpened = true;
		Host host = TestHost.SaveAndRestart();
		host.Do("press button_shop", "wait 2", "swipe 900 400 800 400 0.2", "wait 4", "press Buy");
		Assert.Equal(10, Base.Instance.boards.Count(b => b.isOpened));
		Assert.Equal(new[] { "Social.ReportProgress ACHIEVEMENT_ID_BOARDS_10 100" }, TestHost.Logged("BOARDS"));
	}

	[Theory]
	[InlineData(0, null)]
	[InlineData(4700, "ACHIEVEMENT_ID_REPAIR_5000")]
	public void StoreRepairsReportTheTierOfMoneySpentOnRepairs(int spentBefore, string achievement)
	{
		TestHost.Menu();
		// 4700 + 300 reaches the 5000 tier. Starting from 0, a 300 repair crosses no tier and logs
		// nothing.
		Base.profile.totalMoneyRepair = spentBefore;
		PlayerPrefs.SetInt("Damag", 300);
		Host host = TestHost.SaveAndRestart();
		host.Do("press button_shop", "wait 2", "press Repair");
		Assert.Equal(spentBefore + 300, Base.profile.totalMoneyRepair);
		Assert.Equal(achievement == null ? new string[0] : new[] { "Social.ReportProgress " + achievement + " 100" }, TestHost.Logged("ACHIEVEMENT_ID_REPAIR"));
	}

	[Fact]
	public void ShortMoneyRefusesBuyingRepairingAndUpgrades()
	{
		TestHost.Menu();
		// 200 is below the 300 repair and every price tried here, so money, HP, ownership and
		// upgrades all stay unchanged.
		Base.profile.money = 200;
		PlayerPrefs.SetInt("Damag", 300);
		Host host = TestHost.SaveAndRestart();
		host.Run("touch 640 360");
		Assert.Null(host.Find("Repair"));
		host.Do("press button_shop", "wait 2", "press Repair", "swipe 900 400 800 400 0.2", "wait 4", "press lock", "press Back_Button", "wait 2");
		host.Do("press button_profile", "wait 2", "press Button_Plus", "press Button_Plus 2");
		Assert.Equal((200, 700, false), (Base.profile.money, Base.Instance.boards[0].HP, Base.Instance.boards[1].isOpened));
		Assert.Equal((0f, 0), (Base.profile.jumpAbility, Base.profile.tricks));
	}

	[Fact]
	public void ProfileTakesTheNameUpgradesAndSkinAndSavesOnLeaving()
	{
		Host host = TestHost.Menu();
		int money = Base.profile.money;
		// Five backspaces clear the default name "Rider" before "Anna" is typed. Two jump upgrades
		// cost 500 + 650 and one tricks upgrade costs 300.
		host.Do("press button_profile", "wait 2", "press textfield", "type \b\b\b\b\bAnna",
			"press Button_Plus", "press Button_Plus", "press Button_Plus 2", "press Famale", "wait 0.5");
		Assert.NotNull(host.Find("$844")); // jump: 500, 650, then 844 (650 * 1.3f falls just short of 845)
		Assert.NotNull(host.Find("$510")); // tricks: 300, then 510
		host.Do("press Back_Button", "wait 2");
		Assert.Equal("Sarah", Profile._profile.menuCharInstall.curModel.name);
		Base.MainData saved = Saver.DecryptBinaryLoad<Base.MainData>(Base.fileProfile);
		Assert.Equal(("Anna", money - 500 - 650 - 300, 2, 1, 1),
			(saved.name, saved.money, (int)Math.Round(saved.jumpAbility * 10), saved.tricks, saved.currentSkin));
	}

	[Fact]
	public void OptionsChangeAndAreSavedOnLeaving()
	{
		Host host = TestHost.Menu();
		// Each toggle writes its video key at once, which is why one frame is enough before
		// reading them.
		host.Do("press button_settings", "wait 2", "press toggle", "press toggle 2", "frames 1");
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("video1"), PlayerPrefs.GetInt("video2")));
		// A share past 1 drags beyond the slider's right end, which leaves quality at 3.
		Slide(host, 1, 1.1f);
		host.Do("press ControllerIcon", "wait 3", "press Acselerator");
		// Dragging the controls slider to its left end stores the sensibility as 0.1, not 0.
		Slide(host, 1, 0f);
		host.Do("press LangIcon", "wait 3", "press FlagRUS", "press toggle", "wait 0.5");
		Assert.Equal("Настройки", Base.texts[50]);
		Assert.StartsWith("УПРАВЛЕНИЕ", Options_menu._options.helpText);
		host.Do("press SoundIcon", "wait 3", "press toggle");
		Slide(host, 1, 0.2f);
		Slide(host, 2, 0.4f);
		host.Run("wait 4");
		// Toggling the sound stops every music source, but the music slider still sets their
		// volume.
		Assert.DoesNotContain(MusicController.audioSources, s => s.isPlaying);
		Assert.Equal(0.2f, MusicController.audioSources[0].volume, 2);
		host.Do("press Back_Button", "wait 2");
		// Leaving the options writes all the remaining keys, and the volumes are rounded to two
		// decimals before they are compared.
		Assert.Equal((3, 1, 0, 0, 0), (PlayerPrefs.GetInt("quality"), PlayerPrefs.GetInt("Controls"),
			PlayerPrefs.GetInt("language"), PlayerPrefs.GetInt("messages"), PlayerPrefs.GetInt("sound")));
		Assert.Equal((0.1f, 0.2f, 0.4f), (PlayerPrefs.GetFloat("sensibility"), (float)Math.Round(PlayerPrefs.GetFloat("musicVolume"), 2),
			(float)Math.Round(PlayerPrefs.GetFloat("soundVolume"), 2)));
	}

	[Fact]
	public void MusicSchedulesAnotherTrackAfterEachAtTheSavedVolume()
	{
		TestHost.Menu();
		// Set on the first launch so that the relaunch reads a non-default music volume.
		PlayerPrefs.SetFloat("musicVolume", 0.3f);
		Host host = TestHost.Menu(Application.persistentDataPath);
		// The next track is queued before the first ends, with no gap between them.
		host.Do("wait 2", "print", "wait 2.5", "print", "wait 1", "print");
		// Each print lists the current music line, taken at 2, 4.5 and 5.5 seconds.
		string[] music = host.Lines.Where(l => l.StartsWith("  music ")).ToArray();
		Assert.Equal(3, music.Length);
		Assert.NotEqual(music[0], music[1]);
		Assert.All(music, l => Assert.EndsWith(" volume 0.30", l));
	}

	/// <summary>Drags the nth visible slider from its middle to a share of its width.</summary>
	static void Slide(Host host, int n, float share)
	{
		Rect r = host.Find("horizontalslider", n).Rect;
		// The control's Rect has its y measured from the top of the screen, while swipes use
		// screen points with y measured from the bottom, so the center is flipped. For example,
		// with a 720-pixel-high screen, a center at y 100 gives 620.
		float y = Screen.height - r.center.y;
		// Starts at the slider's middle and ends at r.x + r.width * share. For example, x 100,
		// width 200 and share 0.2 end at 140.
		host.Swipe(new Vector2(r.center.x, y), new Vector2(r.x + r.width * share, y), 0.1f);
	}
}
