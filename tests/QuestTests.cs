/*
 * Plays the quests of the flank1 level and its tutorial stages through partial LevelTests, using
 * its helpers to ride, place the rider and hold touches. Each test checks the run record in
 * Cursor.best, the level totals in Loder.info and the finish window's fields on Score. It also
 * checks the Income and Damag PlayerPrefs that the next menu launch turns into money and board
 * damage. Finish frames the host until the finish window shows, and most tests call it before
 * reading the results.
 */
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The quests played down the level and the finish that pays for them.</summary>
public partial class LevelTests
{
	/// <summary>Rides straight down until the finish window shows.</summary>
	static void Finish(Host host)
	{
		// The loop allows at most 60 seconds of frames; for example, a 0.02 frame time gives 3000
		// frames. It stops at the first frame on which the finish window is enabled.
		for (int i = 0; i < 60 / Engine.FrameTime && !Score.enabled; i++) host.Frames(1);
		Assert.True(Score.enabled);
	}

	[Fact]
	public void FlagsQuestPassesTheGatesOfItsRouteAndBeatsTheNpc()
	{
		Host host = Ride("flank1", Loder.Quests.Flags, 1, route: 4);
		Assert.Equal(GameObject.Find("loc_2").transform.position.x, Loder.rider.transform.position.x, 1);
		host.Run("wait 1");
		// Route 4 has 8 gates. Passing all of them pays 100, and beating the NPC adds texts 75 and
		// 53 with 1000. A lost race pays 500 instead.
		Assert.Equal(8, Loder.info.pointTotal);
		Finish(host);
		Assert.Equal(8f, Cursor.best.pointsPassed);
		Assert.Equal(100, Score._PropValue_3);
		Assert.Equal(Base.texts[75] + Base.texts[53], Score._PropName_5);
		Assert.Equal(1000, Score._PropValue_5);
		Assert.True(Track.Along(GameObject.FindWithTag("NPC").transform.position) < Track.FinishAt);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(0f, 1f)]
	[InlineData(3f, 0f)]
	[InlineData(-19f, 0f)]
	public void AGateCountsWhenPassedOnItsSideAndNearIt(float offset, float passed)
	{
		Host host = Ride("flank1", Loder.Quests.Flags, 1, route: 4);
		host.Run("wait 1");
		// Only the offset changes between cases: on the gate's line it counts, while 3 or -19 off
		// it does not, and the last flag sound tells which.
		Place(27, 8 + offset, 10);
		RideTo(host, 34);
		Assert.Equal(passed, Cursor.best.pointsPassed);
		string sound = passed > 0 ? "flagRight" : "flagWrong";
		Assert.Equal("AudioSource.PlayOneShot " + sound, TestHost.Logged("AudioSource.PlayOneShot flag").Last());
	}

	[Fact]
	public void TheNpcWinsTheRaceWhenTheRiderLingers()
	{
		Host host = Ride("flank1", Loder.Quests.Flags, 1, controls: 0, route: 4);
		// Holding this touch for the whole time lets the NPC cross the finish first.
		Hold(host, new Vector2(140, 45), 32);
		Assert.True(Track.Along(GameObject.FindWithTag("NPC").transform.position) > Track.FinishAt);
		Finish(host);
		Assert.Equal(Base.texts[75], Score._PropName_5);
		Assert.Equal(500, Score._PropValue_5);
		// Its recording has ended on the way.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ARecordingThatFillsItsSlotsEndsTheNpcsReplayAtItsLastSample()
	{
		Host host = Ride("flank1", Loder.Quests.Flags, 1, route: 4);
		NPCcontroller npc = GameObject.FindWithTag("NPC").GetComponent<NPCcontroller>();
		FieldInfo traffic = typeof(NPCcontroller).GetField("traffic", BindingFlags.NonPublic | BindingFlags.Instance);
		// Cuts the NPC's recording to its first 20 samples so that its replay runs out within the
		// 6 seconds waited.
		traffic.SetValue(npc, ((NPCcontroller.MoveData[])traffic.GetValue(npc)).Take(20).ToArray());
		host.Run("wait 6");
		Vector3 end = npc.transform.position;
		host.Run("wait 1");
		Assert.Equal(end, npc.transform.position);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DollarsTakenGoIntoTheDepositWithALabelThatTheEasyHudLeavesOutLikeTrickPoints(bool easyHud)
	{
		Host host = Ride("flank1", Loder.Quests.Deposit, 1, tricks: 1, easyHud: easyHud);
		RideTo(host, 41);
		host.Frames(2);
		Assert.True(Cursor.best.deposit >= 10);
		// The easy HUD hides the "+$" deposit label, and the touch that follows checks that it
		// hides the "+2" trick points too.
		Assert.Equal(easyHud, host.Find("+$" + Cursor.best.deposit) == null);
		host.Do("touch 1140 140 4", "frames 2");
		Assert.Equal(easyHud, host.Find("+2") == null);
		Finish(host);
		Assert.InRange(Cursor.best.deposit, 70, 350);
		int seconds = (int)Cursor.best.flankTime;
		// The finish shows the run time as minutes and seconds; for example, 75 seconds gives
		// "01:15".
		Assert.Equal(string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60), Score._PropString_1);
	}

	[Theory]
	[InlineData(Loder.Quests.Cups, 9, 3)]
	[InlineData(Loder.Quests.Jumps, 4, 4)]
	public void CupsAndJumpsOnTheLineAreCounted(Loder.Quests quest, int total, int taken)
	{
		Host host = Ride("flank1", quest, 1);
		Finish(host);
		Assert.Equal(total, Loder.info.cupsTotal);
		// The Jumps quest counts its jumps in the same cupsTotal and cupsPassed fields as the Cups
		// quest.
		Assert.Equal(taken, Cursor.best.cupsPassed);
	}

	[Fact]
	public void TimeQuestKeepsTheBestTimeAndPaysLessForASlowerRun()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		Finish(host);
		float first = Cursor.best.flankTime;
		Assert.Equal(first, (float)Base.profile.locTimes[1]);
		Assert.Equal(first, PlayerPrefs.GetFloat("flankTime"));

		// A 10-second best is set so that the second run is slower than it.
		Base.profile.locTimes[1] = 10f;
		Base.reloadInfo.quest = Loder.Quests.Time;
		host.Run("load flank1");
		host.Run("wait 0.5");
		Assert.NotNull(host.Find(Base.texts[89] + " 00:10"));
		host.Run("key Space");
		Finish(host);
		Assert.Equal(10f, (float)Base.profile.locTimes[1]);
		Assert.Equal(200, Score._PropValue_5);
		// A slower run gives a negative value that is truncated toward zero; for example, 14.6
		// seconds gives (int)(10 - 14.6) = -4. The flankTime key keeps the first run's time.
		Assert.Equal((int)(10 - Cursor.best.flankTime), Score._PropValue_3);
		Assert.Equal(first, PlayerPrefs.GetFloat("flankTime"));
	}

	[Fact]
	public void TheAvalancheChasesTheRiderAndItsPointsSetItOff()
	{
		Host host = Ride("flank1", Loder.Quests.Avalanche, 1);
		// Frames for at most 16 seconds until the avalanche has a distance, which is when its
		// warning text shows.
		for (int i = 0; i < 16 / Engine.FrameTime && Cursor.best.avalancheDist == 0; i++) host.Frames(1);
		Assert.NotNull(host.Find(Base.texts[42]));
		host.Run("wait 1");
		Assert.True(Cursor.best.avalancheDist > 0);
		Assert.NotNull(host.Find(Cursor.best.avalancheDist.ToString("0") + " m"));
		Assert.True(GameObject.Find("Avalanche").GetComponent<AvalancheController>().mesh.enabled);
	}

	[Theory]
	[InlineData("Tutorial0", 1, 9)]
	[InlineData("Tutorial1", 2, 4)]
	[InlineData("Tutorial2", 3, 6)]
	public void ATutorialStagePassedWithEveryMarkerPaysAndOpensTheNext(string scene, int stage, int markers)
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		PlayerPrefs.SetInt("tutorial", stage);
		int money = Base.profile.money;
		host.Run("load " + scene);
		host.Run("wait 0.5");
		host.Run("key Space");
		Finish(host);
		// Stages 1, 2 and 3 need 9, 4 and 6 markers. Passing all of them pays 200, gives 5 stars
		// and moves the tutorial key on by one, and after stage 3 it also sets flank to 1.
		Assert.Equal(markers, Cursor.best.tutCounter);
		Assert.Equal(stage + 1, PlayerPrefs.GetInt("tutorial"));
		Assert.Equal(money + 200, Base.profile.money);
		Assert.Equal(5, Score.startsQty);
		Assert.Equal(stage == 3 ? 1 : 0, PlayerPrefs.GetInt("flank"));
	}

	[Fact]
	public void ATutorialStageWithTooFewMarkersGoesBackToTheMenu()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		int money = Base.profile.money;
		host.Run("load Tutorial0");
		host.Run("wait 0.5");
		host.Run("key Space");
		host.Run("wait 1");
		// Moves the rider off the marker line so that the stage ends short of its markers.
		Place(Along, 25, 5);
		RideTo(host, Track.FinishAt + 1);
		host.Frames(1);
		Assert.NotNull(host.Find(Base.texts[57]));
		Assert.False(Score.enabled);
		host.Run("wait 5");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(money, Base.profile.money);
		// With the default of 1, the check passes whether the key was rewritten or left unset, as
		// long as it was not advanced.
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 1));
	}

	[Theory]
	[InlineData(Loder.Quests.Flags, 6f, 0f, 0, 2, 335, 3, 71)]
	[InlineData(Loder.Quests.Deposit, 0f, 450f, 0, 3, 420, 22, 78)]
	[InlineData(Loder.Quests.Cups, 0f, 0f, 7, 2, 1360, 2, 82)]
	[InlineData(Loder.Quests.Jumps, 0f, 0f, 3, 1, 430, 1, 85)]
	[InlineData(Loder.Quests.Avalanche, 0f, 0f, 0, 1, 1180, 0, 78)]
	[InlineData(Loder.Quests.Time, 0f, 0f, 0, 4, 980, 5, 88)]
	public void TheFinishPaysByTheQuestsFigures(Loder.Quests quest, float gates, float deposit, int cups, int penalty, int income, int stars, int firstRow)
	{
		Host host = Ride("flank1", quest, 1, route: 4);
		host.Run("wait 1");
		Cursor.best.pointsPassed = gates;
		Cursor.best.deposit = deposit;
		Cursor.best.cupsPassed = cups;
		Cursor.best.penalty = penalty;
		// Placing the rider 3 units before the finish with the figures already set lets the 30
		// frames reach the finish window.
		Place(Track.FinishAt - 3, 0, 10);
		host.Frames(30);
		Assert.Equal(income, PlayerPrefs.GetInt("Income"));
		Assert.NotNull(host.Find(Base.texts[firstRow]));
		Assert.NotNull(host.Find(income.ToString()));
		Assert.Equal(stars, Score.startsQty);
		// Each penalty point costs the board 50 HP; for example, 3 gives 150.
		Assert.Equal(penalty * 50, PlayerPrefs.GetInt("Damag"));
	}

	[Fact]
	public void TheRiderWinsAndStopsAndTheFinishWindowTakesItBackWithTheIncomeAndTheDamage()
	{
		Host host = Ride("flank1", Loder.Quests.Cups, 1);
		host.Run("wait 1");
		Cursor.best.cupsPassed = 2;
		Cursor.best.penalty = 3;
		int money = Base.profile.money;
		Place(Track.FinishAt - 3, 0, 10);
		host.Frames(30);
		Assert.True(Loder.rider.animation.IsPlaying("win_to_tired"));
		host.Run("wait 0.6");
		Assert.True(Loder.rider.animation.IsPlaying("win_to_tired_idle"));
		host.Run("wait 2");
		Assert.Equal(Vector3.zero, Loder.rider.rigidbody.velocity);
		host.Run("press Back_Button");
		host.Run("wait 1");
		Assert.Equal("Menu", Application.loadedLevelName);
		// Two cups and 3 penalty points pay 340 and cost 150 HP, so the board drops from 1000 to
		// 850 once the menu applies both.
		Assert.Equal(money + 340, Base.profile.money);
		Assert.Equal(850, Base.profile.currentBoard.HP);
		Assert.Equal(0, PlayerPrefs.GetInt("Income"));
	}

	[Fact]
	public void TheHudShowsTheTrickSliderAndAFallMessageForAFewSeconds()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, tricks: 1);
		host.Run("wait 1");
		bool slider = false;
		// The callback runs during the hold and records whether the trick slider was visible at
		// any point, since it has gone again once the hold ends.
		Hold(host, new Vector2(1140, 140), 2, () => slider |= host.Find("Bar_03") != null);
		Assert.True(slider);
		Assert.Null(host.Find("Bar_03"));
		// Places the rider 3 units before the tree, which brings on the fall message (texts 16)
		// for less than 3 seconds.
		Place(Track.Along(GameObject.Find("Tree_0").transform.position) - 3, 16, 15);
		host.Run("frames 10");
		Assert.NotNull(host.Find(Base.texts[16]));
		host.Run("wait 3");
		Assert.Null(host.Find(Base.texts[16]));
	}
}
