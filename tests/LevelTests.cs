using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

public partial class LevelTests
{
	/// <summary>The menu reads the profile and texts, then the level starts as the splash would load it.</summary>
	static Host Level(string scene, Loder.Quests quest, int location, int controls = 2, int tricks = 0, int route = -1, bool easyHud = false)
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		// The prefs are set after the first scene's second and before the level loads, so the
		// level reads them at its start; easyHud is stored as video1, 1 or 0.
		PlayerPrefs.SetInt("video1", easyHud ? 1 : 0);
		PlayerPrefs.SetInt("flank", location);
		PlayerPrefs.SetInt("Controls", controls);
		Base.reloadInfo.quest = quest;
		Base.reloadInfo.route = route;
		Base.profile.tricks = tricks;
		host.Run("load " + scene);
		host.Run("wait 0.5");
		return host;
	}

	static Host Ride(string scene, Loder.Quests quest, int location, int controls = 2, int tricks = 0, int route = -1, bool easyHud = false)
	{
		Host host = Level(scene, quest, location, controls, tricks, route, easyHud);
		host.Run("key Space");
		return host;
	}

	static MoveController Mover { get { return Loder.rider.GetComponent<MoveController>(); } }
	static CursorController Cursor { get { return CursorController.cursorController; } }
	/// <summary>
	/// Along is read again on each call, so a loop sees the position reached in the latest frame.
	/// </summary>
	static float Along { get { return Track.Along(Loder.rider.transform.position); } }

	/// <summary>Frames until the rider is s metres down the track (or the time is out).</summary>
	static void RideTo(Host host, float s, float seconds = 60)
	{
		// The loop stops at whichever comes first: s reached, the budget spent (60 s is 60 /
		// FrameTime frames) or the rider removed. Because the null check runs first, Along is
		// never read once the rider is gone.
		for (int i = 0; i < seconds / Engine.FrameTime && Loder.rider != null && Along < s; i++) host.Frames(1);
	}

	/// <summary>The rider moved to a point of the track, heading down it at the speed.</summary>
	static void Place(float s, float x, float speed, Vector3 heading = default(Vector3))
	{
		// The snap to the ground that the last Update found would take the rider back.
		typeof(MoveController).GetField("snap", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Mover, Vector3.zero);
		Loder.rider.transform.position = Track.At(s, x, 0.05f);
		// The default heading means straight down the track, along Track.Down.
		Loder.rider.rigidbody.velocity = (heading == default(Vector3) ? Track.Down : heading) * speed;
	}

	/// <summary>A finger held at the point; the check runs after every frame it is down.</summary>
	static void Hold(Host host, Vector2 point, float seconds, Action check = null)
	{
		// The finger goes down once and is then reported Stationary after every frame, so the game
		// sees it held for the whole time. At a FrameTime of 0.02, a 0.3 s hold runs 15 frames.
		HostInput.Finger(TouchPhase.Began, point, Vector2.zero);
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			host.Frames(1);
			if (check != null) check();
			HostInput.Finger(TouchPhase.Stationary, point, Vector2.zero);
		}
		// Touches is emptied before the Ended finger is added, and one more frame lets the game
		// see the release.
		HostInput.Touches.Clear();
		HostInput.Finger(TouchPhase.Ended, point, Vector2.zero);
		host.Frames(1);
	}

	static EndScore Score { get { return GameObject.Find("Finish").GetComponent<EndScore>(); } }

	// ---------------------------------------------------------------- start

	[Fact]
	public void StartPutsTheSkinsRiderOnTheQuestsStartAndBriefsTheBoard()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		// Skin 1 spawns the rider named Sarah, and the Jumps quest puts it at loc_0.
		Base.profile.currentSkin = 1;
		PlayerPrefs.SetInt("flank", 1);
		Base.reloadInfo.quest = Loder.Quests.Jumps;
		host.Run("load flank1");
		host.Run("wait 1");
		Assert.Equal("Sarah", Loder.rider.name);
		Assert.Equal(GameObject.Find("loc_0").transform.position, Loder.rider.transform.position);
		// The briefing shows text 30 with each "00" turned into a line break, text 32 followed by
		// 20 and text 33 followed by 1000. CursorController stays off until Space is pressed.
		Assert.NotNull(host.Find(Base.texts[30].Replace("00", "\r\n")));
		Assert.NotNull(host.Find(Base.texts[32] + 20));
		Assert.NotNull(host.Find(Base.texts[33] + 1000));
		Assert.False(Cursor.enabled);

		host.Run("key Space");
		host.Run("wait 1");
		Assert.True(Cursor.enabled);
		// Once the run starts, CursorController drives the spawned rider's own MoveController.
		Assert.Same(Mover, Cursor.moveController);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HelicopterDropsTheRiderOnAKey()
	{
		// The Deposit quest on flank2 starts with the rider in the helicopter's seat.
		Host host = Level("flank2", Loder.Quests.Deposit, 2);
		Transform seat = GameObject.Find("Helicopter").transform.Find("copter_root/kopter/pers_position/loc_position");
		Assert.Equal(seat.position, Loder.rider.transform.position);
		Assert.True(Loder.rider.animation.IsPlaying("heli_idle"));

		float volume = MusicController.audioSources[0].volume;
		host.Run("key Space");
		Assert.True(Loder.rider.animation.IsPlaying("heli_jump"));
		Assert.True(GameObject.Find("Helicopter").animation.IsPlaying("heli_out"));
		Assert.False(Mover.enabled);
		// A second key during the drop's delay changes nothing.
		host.Run("key Space");
		// The drop doubles the first music source's volume. Checking for exactly twice proves the
		// second Space did not double it again.
		Assert.Equal(volume * 2, MusicController.audioSources[0].volume);
		host.Run("wait 3");
		Assert.True(Mover.enabled);
		Assert.True(Mover.info.onSurface);
		Assert.False(Camera.main.GetComponent<Helicopter_camera>().enabled);
		// Three seconds later the rider is on the snow, riding, out of the helicopter camera and
		// more than 6 units down the track.
		Assert.True(Along > 6);
		Assert.Empty(Engine.Errors);
	}

	// ---------------------------------------------------------------- riding

	[Fact]
	public void RidingDownCapsTheSpeedFliesTheDropAndLandsOnItsFeet()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		float top = 0;
		bool slid = false, flew = false;
		for (int i = 0; i < 30 / Engine.FrameTime && !Score.enabled; i++)
		{
			host.Frames(1);
			top = Math.Max(top, Loder.rider.rigidbody.velocity.magnitude);
			// slid records any frame in which the main ride sound plays while the rider is in
			// idle_R, and flew records any frame in the Down flying state.
			slid |= SoundsController.sounder.audioMain.isPlaying && Loder.rider.animation.IsPlaying("idle_R");
			flew |= Mover.info.flyingState == MoveController.UpDown.Down;
		}
		Assert.True(Score.enabled);
		// The top speed must reach 19 but stay at or under 20.5, the cap.
		Assert.InRange(top, 19f, 20.5f);
		Assert.True(slid);
		Assert.True(flew);
		Assert.InRange(Cursor.best.timeFly, 1.5f, 3f);
		Assert.Equal(0, Cursor.best.penalty);
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, Loder.rider.transform.position), 2f, 12f);
		Assert.True(Camera.main.fieldOfView > 70);
		Assert.True(Loder.rider.transform.Find("board/lt").renderer.material.color.a > 0.5f);
		// The side-lean corrections keep their layer and weight beside the extra side lean.
		AnimationState lean = Loder.rider.animation["add_cor_lean_L"];
		Assert.Equal((2, 1f), (lean.layer, lean.weight));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheStickPulledDownBrakesAndThrowsSnow()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, controls: 0);
		host.Run("wait 4");
		float before = Mover.info.velocity;
		bool snow = false;
		// Holding at (140, 45), low on the left, pulls the stick down. A frame counts as snow only
		// when braking is on and the Braking_snow particles play in that same frame.
		Hold(host, new Vector2(140, 45), 1, () => snow |= Mover.info.breakOn && Loder.rider.transform.Find("Braking_snow").particleSystem.isPlaying);
		Assert.True(snow);
		// One second of braking must take more than 2 off the speed.
		Assert.True(Mover.info.velocity < before - 2);
	}

	[Fact]
	public void SteeringInTheAirLandsIntoAFallThatHurtsTheBoardThenTheRiderRidesOn()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, controls: 0);
		// The rider goes 2 units past the edge and then 0.6 s further, so it is in the air when
		// the 0.4 s touch turns the board.
		RideTo(host, Track.Edge + 2);
		host.Run("wait 0.6");
		// A quarter turn in the air: the board lands across its travel.
		host.Run("touch 40 140 0.4");
		// The loop waits up to 3 s for the fall's penalty, then one more frame for its message.
		// The fall costs 1 penalty, 50 board damage and text 14.
		for (int i = 0; i < 3 / Engine.FrameTime && Cursor.best.penalty == 0; i++) host.Frames(1);
		host.Frames(1);
		Assert.Equal(1, Cursor.best.penalty);
		Assert.Equal(50f, Cursor.best.boardDamag);
		Assert.NotNull(host.Find(Base.texts[14]));
		host.Run("wait 3");
		// Three seconds later the rider is no longer falling, is on the surface and is moving
		// faster than 1.
		Assert.True(!Mover.info.fallingOn && Mover.info.onSurface && Loder.rider.rigidbody.velocity.magnitude > 1);
	}

	/// <summary>
	/// The rider is placed 3 units before the obstacle at x 16. At speed 15, a tree gives a fall
	/// with text 16 and a branch a fall with text 15, while at speed 10 there is no fall and no
	/// text.
	/// </summary>
	[Theory]
	[InlineData("Tree_0", 16f, 15f, 1, 16)]
	[InlineData("Branch", 16f, 15f, 1, 15)]
	[InlineData("Tree_0", 16f, 10f, 0, 16)]
	public void TreeAndHeadHitsAboveTwelveAreFalls(string obstacle, float x, float speed, int penalty, int message)
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		host.Run("wait 1");
		float s = Track.Along(GameObject.Find(obstacle).transform.position);
		Place(s - 3, x, speed);
		host.Run("frames 10");
		Assert.Equal(penalty, Cursor.best.penalty);
		// The penalty and the message go together, so with a penalty of 0 the text must be absent.
		Assert.Equal(penalty == 1, host.Find(Base.texts[message]) != null);
	}

	[Fact]
	public void AWallBouncesTheRiderBackAtLessSpeed()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		host.Run("wait 3");
		// Steered hard right, the rider runs into the right wall.
		host.Run("touch 235 140 0.35");
		bool bounced = false;
		for (int i = 0; i < 4 / Engine.FrameTime && !bounced; i++)
		{
			float speed = Loder.rider.rigidbody.velocity.magnitude;
			host.Frames(1);
			// The bounce is the first frame in which x velocity turns negative within 4 units of
			// the right wall. The new speed must equal 0.4 of the speed before that frame, rounded
			// to whole numbers: 15 before gives 6.
			bounced = Loder.rider.rigidbody.velocity.x < 0 && Loder.rider.transform.position.x > Track.Width / 2 - 4;
			if (bounced) Assert.Equal(speed * 0.4f, Loder.rider.rigidbody.velocity.magnitude, 0);
		}
		Assert.True(bounced);
	}

	[Fact]
	public void OffTheTrackTheCameraLetsGoAndTheMenuComesBack()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		host.Run("wait 1");
		// The rider is placed 20 units past the track's end: text 43 shows, the camera's dead flag
		// is set and the Menu level follows within 0.5 s.
		Place(Track.End + 20, 0, 10);
		host.Run("frames 2");
		Assert.NotNull(host.Find(Base.texts[43]));
		Assert.True(Camera.main.GetComponent<CameraController>().dead);
		host.Run("wait 0.5");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void GameMessagesOffInTheDesktopMenuHideTheRunsMessagesAndTrickPointsThatStillCount()
	{
		Host host = TestHost.Start();
		host.Run("wait 1");
		Base.profile.tricks = 1;
		// Two Settings presses from Alaska reach the controls page, where one press turns Game
		// messages off. The 12 s wait covers the splash and the level load, and the 4 s touch at
		// (1140, 140) is a trick worth 2 at tricks 1.
		host.Do("load MainMenu", "wait 0.5", "press Alaska", "press Settings", "wait 0.3", "press Settings", "wait 0.3",
			"press Game messages", "press Play", "wait 12", "key Space", "wait 1", "touch 1140 140 4", "frames 2");
		Assert.Null(host.Find("+2"));
		Place(Track.Along(GameObject.Find("Tree_0").transform.position) - 3, 16, 15);
		host.Run("frames 10");
		Assert.Equal(1, Cursor.best.penalty);
		// With messages off, the tree fall still adds its penalty but draws no text 16.
		Assert.Null(host.Find(Base.texts[16]));
		Place(Track.FinishAt - 3, 0, 10);
		host.Frames(30);
		// Finishing the run saves formula as 2, so the trick points whose "+2" was hidden still
		// counted.
		Assert.Equal(2f, PlayerPrefs.GetFloat("formula"));
	}

	// ---------------------------------------------------------------- controls

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void EachControlSchemeSteers(int controls)
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, controls);
		host.Run("wait 2");
		bool turned = false;
		// The tilt scheme (controls 1) also gets the device tilted by -0.5 on x before the hold.
		// In every scheme, a turn below -0.1 counts as steering left.
		if (controls == 1) host.Run("tilt -0.5 0 0");
		Hold(host, new Vector2(60, 140), 0.3f, () => turned |= Mover.info.turn < -0.1f);
		Assert.True(turned);
		// The stick exists in schemes 0 and 2 and the brake button in schemes 1 and 2, so scheme 0
		// has no brake button and scheme 1 no stick.
		Assert.Equal(controls != 1, GameObject.Find("Stick") != null);
		Assert.Equal(controls != 0, GameObject.Find("BrakeButton") != null);
	}

	[Fact]
	public void TheBrakeButtonBrakesInTheTiltAndSliderSchemes()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, controls: 1);
		host.Run("wait 3");
		bool braked = false;
		// A frame counts as braking only when CursorController's breaking flag and the mover's
		// breakOn are both true in it.
		Hold(host, new Vector2(120, 360), 0.2f, () => braked |= Cursor.breaking && Mover.info.breakOn);
		Assert.True(braked);
	}

	[Fact]
	public void TheJumpControlGoesDownPushedUpAndRests()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, tricks: 1);
		host.Run("wait 1");
		var point = new Vector2(1140, 140);
		// Each touch phase is followed by exactly one frame: Began gives Down, Stationary gives
		// Pushed, Ended gives Up, and the next frame gives None.
		HostInput.Finger(TouchPhase.Began, point, Vector2.zero);
		host.Frames(1);
		Assert.Equal(CursorController.JumpJoy.Down, Cursor.jumpJoy);
		HostInput.Finger(TouchPhase.Stationary, point, Vector2.zero);
		host.Frames(1);
		Assert.Equal(CursorController.JumpJoy.Pushed, Cursor.jumpJoy);
		HostInput.Finger(TouchPhase.Ended, point, Vector2.zero);
		host.Frames(1);
		Assert.Equal(CursorController.JumpJoy.Up, Cursor.jumpJoy);
		host.Frames(1);
		Assert.Equal(CursorController.JumpJoy.None, Cursor.jumpJoy);
		host.Frames(10);
		// Ten frames after the release, either a small jump is on or the rider has left the Land
		// state.
		Assert.True(Mover.info.smallJump || Mover.info.flyingState != MoveController.UpDown.Land);
	}

	// ---------------------------------------------------------------- tricks

	[Theory]
	[InlineData(0, null, 0f)]
	[InlineData(1, "flip_turn_forw_R", 2f)]
	[InlineData(2, "flip_turn_forw_R", 2f)]
	[InlineData(3, "flip_turn_forw_R", 2f)]
	[InlineData(4, "flip_turn_forw_R_hand", 4f)]
	[InlineData(5, "flip_turn_forw_R_hand", 4f)]
	[InlineData(6, "flip_turn_forw_R_hand", 4f)]
	[InlineData(7, "flip_turn_forw_R_rotate_Z", 5f)]
	[InlineData(8, "flip_turn_forw_R_rotate_Z", 5f)]
	[InlineData(9, "flip_turn_forw_R_rotate_Z", 5f)]
	public void AHeldJumpReleasedOnTheGroundPlaysTheTrickOfTheLevel(int tricks, string clip, float points)
	{
		// A 4 s hold released on the ground plays a trick by level: 0 plays none, 1 to 3 play
		// flip_turn_forw_R for +2, 4 to 6 play its hand version for +4, and 7 to 9 play rotate_Z
		// for +5.
		Host host = Ride("flank1", Loder.Quests.Time, 1, tricks: tricks);
		host.Run("wait 1");
		host.Run("touch 1140 140 4");
		host.Frames(2);
		if (clip == null)
			Assert.False(Mover.info.trickOn);
		else
		{
			Assert.True(Loder.rider.animation.IsPlaying(clip));
			Assert.NotNull(host.Find("+" + points));
		}
	}

	[Fact]
	public void AJumpHeldOntoTheBankAndReleasedThereAtFifteenOrLessIsAWallTrick()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, tricks: 3);
		host.Run("wait 1");
		// The rider is placed on the bank 248 units down at x -20 with speed 12, under the limit
		// of 15, and released there after 1.4 s to give jump_turn_back for +5.
		Place(248, -20, 12);
		host.Run("touch 1140 140 1.4");
		host.Frames(2);
		Assert.True(Loder.rider.animation.IsPlaying("jump_turn_back"));
		Assert.NotNull(host.Find("+5"));
	}

	[Fact]
	public void RidingOntoTheRocksPlaysTheRockSoundUntilTheSnow()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1);
		host.Run("wait 1");
		// The rider is placed at 185 units, x 20, at speed 15. The main sound must be move_rock by
		// 200 and move again by 250.
		Place(185, 20, 15);
		RideTo(host, 200);
		Assert.Equal("move_rock", SoundsController.sounder.audioMain.clip.name);
		RideTo(host, 250);
		Assert.Equal("move", SoundsController.sounder.audioMain.clip.name);
	}

	[Fact]
	public void TheFirstTutorialStageCapsTheSpeedAtFifteen()
	{
		Host host = Ride("Tutorial0", Loder.Quests.Time, 0);
		host.Run("wait 1");
		// The rider keeps its place but is given speed 30. Two frames later the first tutorial
		// stage has held it to 14 to 15.5.
		Place(Along, Loder.rider.transform.position.x, 30);
		host.Frames(2);
		Assert.InRange(Loder.rider.rigidbody.velocity.magnitude, 14, 15.5f);
	}

	[Fact]
	public void AJumpHeldToTheDropAndReleasedInTheAirFlipsOverTheCliff()
	{
		Host host = Ride("flank1", Loder.Quests.Time, 1, tricks: 2);
		// The finger is held from 105 units until the rider leaves the surface, then for 10 more
		// frames, so the release happens in the air over the drop.
		RideTo(host, 105);
		HostInput.Finger(TouchPhase.Began, new Vector2(1140, 140), Vector2.zero);
		while (Mover.info.onSurface)
		{
			host.Frames(1);
			HostInput.Finger(TouchPhase.Stationary, new Vector2(1140, 140), Vector2.zero);
		}
		host.Frames(10);
		HostInput.Touches.Clear();
		HostInput.Finger(TouchPhase.Ended, new Vector2(1140, 140), Vector2.zero);
		host.Frames(3);
		Assert.True(Loder.rider.animation.IsPlaying("jump_turn_vertikal_turn_long"));
		Assert.NotNull(host.Find("+5"));
	}
}
