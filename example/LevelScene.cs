/*
 * Builds each level scene and the prefabs a level instantiates. Everything is placed through
 * Track.At so that it follows the slope and the drop. Register binds one builder to every level
 * name. Each flank level also gets six route prefabs plus dollar, cup and jump prefabs, while the
 * rider, NPC, avalanche and NPC-lights prefabs are shared. Build lays the terrain, then the spawn
 * points, camera, controls and finish, then per-level markers and extras. Rider and Npc both start
 * from the body made by Body. Track, below, holds the slope's geometry and turns track coordinates
 * into world points.
 */
using System.Linq;
using UnityEngine;
using StandIn;
using static Build;

/// <summary>
/// The level scenes (Tutorial0..2, flank1..4: one builder) and the prefabs that a level loads, with
/// just the objects, names, tags, layers and public fields that the level's scripts look up. The
/// terrain is two tilted boxes on layer 8 with a drop between them, walled at the sides, with a rock
/// patch and a climbing bank below the drop.
/// </summary>
public static class LevelScene
{
	/// <summary>
	/// Register walks this list; the three Tutorial names get only scene builders, and the names
	/// starting with flank also get prefabs.
	/// </summary>
	public static readonly string[] Levels = { "Tutorial0", "Tutorial1", "Tutorial2", "flank1", "flank2", "flank3", "flank4" };
	/// <summary>The debug tools that nothing in the game enables: DebugCamera and the rider's MoveDebug.</summary>
	public static bool DebugTools;

	/// <summary>
	/// Rider adds every one of these clips to the player's body, and Host.Print checks them to
	/// report which are playing.
	/// </summary>
	public static readonly string[] RiderClips =
	{
		"L_add_cor_drive_L", "L_add_cor_drive_R", "L_add_cor_lean_B", "L_add_cor_lean_CCW", "L_add_cor_lean_CW", "L_add_cor_lean_F",
		"L_add_cor_lean_L", "L_add_cor_lean_R", "L_add_idle_of_speed", "add_cor_drive_L", "add_cor_drive_R", "add_cor_lean_B",
		"add_cor_lean_CCW", "add_cor_lean_CW", "add_cor_lean_F", "add_cor_lean_L", "add_cor_lean_R", "add_down_R", "add_down_hard",
		"add_fall_R", "add_hi_speed_vibrate", "add_idle_of_speed", "add_random_ravnovesie", "cloth_anim_add", "falling", "falling_short",
		"flip_turn_forw_L", "flip_turn_forw_L_hand", "flip_turn_forw_L_rotate_Z", "flip_turn_forw_R", "flip_turn_forw_R_hand",
		"flip_turn_forw_R_rotate_Z", "heli_idle", "heli_jump", "idle_L", "idle_R", "jump_UP_idle_final_L", "jump_UP_idle_final_R",
		"jump_UP_idle_prew_R", "jump_fun2", "jump_idle2", "jump_idle3", "jump_idle4", "jump_idle_R", "jump_idle_R_CCW", "jump_idle_R_CW",
		"jump_spine_idle_R", "jump_turn_back", "jump_turn_back_L", "jump_turn_back_long", "jump_turn_back_long_rotate",
		"jump_turn_back_small", "jump_turn_back_small_rotate", "jump_turn_back_stoika_na_ruke_L", "jump_turn_back_stoika_na_ruke_R",
		"jump_turn_back_stoika_na_ruke_turn_L", "jump_turn_back_stoika_na_ruke_turn_R", "jump_turn_vertikal_turn_long",
		"jump_turn_vertikal_turn_small", "tormoz", "tormoz_L", "win_to_tired", "win_to_tired_idle"
	};
	/// <summary>
	/// A subset of the rider's clips, without the flip, turn, heli, drive and add_cor clips, added
	/// to NPC bodies.
	/// </summary>
	static readonly string[] NpcClips =
	{
		"L_add_idle_of_speed", "add_down_R", "add_down_hard", "add_idle_of_speed", "add_random_ravnovesie", "falling", "falling_short",
		"idle_L", "idle_R", "jump_UP_idle_final_L", "jump_UP_idle_final_R", "jump_UP_idle_prew_R", "jump_idle2", "jump_idle3",
		"jump_idle4", "jump_idle_R", "jump_spine_idle_R", "tormoz", "tormoz_L", "win_to_tired", "win_to_tired_idle"
	};
	/// <summary>Loder's start point of each Flags route, by the location that loads the scene.</summary>
	static readonly string[][] RouteStarts =
	{
		new[] { "loc_0", "loc_0", "loc_1", "loc_1", "loc_2", "loc_2" },
		new[] { "loc_1", "loc_2", "loc_0", "loc_1", "loc_0", "loc_2" },
		new[] { "loc_1", "loc_2", "loc_1", "loc_0", "loc_0", "loc_2" }
	};

	public static void Register()
	{
		foreach (string level in Levels)
		{
			string name = level;
			Engine.RegisterScene(name, () => Build(name));
			if (!name.StartsWith("flank")) continue;
			// flank1 uses row 0 and flank2 row 1; flank3 and flank4 both use row 2.
			string[] starts = RouteStarts[name == "flank1" ? 0 : name == "flank2" ? 1 : 2];
			for (int r = 0; r < 6; r++)
			{
				// x is declared inside the loop and computed at registration, so each Route_r
				// builder keeps its own start. For flank2, Route_0 starts at loc_1, so x is 0.
				float x = Track.StartX(starts[r]);
				Engine.RegisterPrefab("Prefabs/" + name + "/Route_" + r, () => Route(x));
			}
			Engine.RegisterPrefab("Prefabs/" + name + "/Dollars", Dollars);
			Engine.RegisterPrefab("Prefabs/" + name + "/Cups", Cups);
			Engine.RegisterPrefab("Prefabs/" + name + "/Jumps", Jumps);
		}
		foreach (string rider in new[] { "Jackson", "Sarah", "Andy", "Santa" })
		{
			string name = rider;
			Engine.RegisterPrefab("Prefabs/Characters/" + name, () => Rider(name));
		}
		Engine.RegisterPrefab("Prefabs/Characters/hero_lavina", Avalanche);
		Engine.RegisterPrefab("Prefabs/NPC/NPchar_Santa", () => Npc("NPchar_Santa"));
		Engine.RegisterPrefab("Prefabs/NPC/NPChar_3", () => Npc("NPChar_3"));
		Engine.RegisterPrefab("Prefabs/NPClights", NpcLights);
	}

	static void Build(string level)
	{
		// One skin object is shared by Loder and EndScore.
		var skin = new GUISkin { name = "Level_skin" };
		Terrain();
		GameObject sun = Obj("Sun");
		sun.tag = "Sun";
		sun.AddComponent<Light>();

		GameObject spawn = Obj("Spawn");
		var loder = spawn.AddComponent<Loder>();
		loder.current = skin;
		foreach (string loc in new[] { "loc_0", "loc_1", "loc_2" })
		{
			GameObject point = Obj(loc, spawn.transform);
			// Spawn points sit 5 m down the slope and 5 cm above the surface, at x -8, 0 and 8,
			// tilted with the slope.
			point.transform.position = Track.At(5, Track.StartX(loc), 0.05f);
			point.transform.rotation = Track.Tilt;
		}
		loder.flags = Obj("Flags");
		loder.flags.AddComponent<FlagsLogic>().enabled = false;

		GameObject cam = Camera("Main Camera");
		// The camera starts 6 m above the top of the track and 10 m back up the slope line.
		cam.transform.position = Track.At(0, 0, 6) - Track.Down * 10;
		cam.transform.rotation = Track.Tilt;
		var cursor = cam.AddComponent<CursorController>();
		cursor.enabled = false;
		// Insets are GUI pixels from the bottom left. The stick is a 200-pixel square at 40,40,
		// the jump button sits at 1040,40, and the brake button sits above the stick at 40,280.
		// Only the stick has move set.
		cursor.stick = Stick("Stick", new Rect(40, 40, 200, 200), true);
		cursor.jumpButton = Stick("JumpButton", new Rect(1040, 40, 200, 200), false);
		cursor.brakeButton = Stick("BrakeButton", new Rect(40, 280, 160, 160), false);
		cam.AddComponent<CameraController>().enabled = false;
		Obj("inputRay", cam.transform, new Vector3(0, 0, 0.5f));
		cam.AddComponent<Helicopter_camera>();
		cam.AddComponent<MotionBlur>().enabled = false;
		GameObject debugCamera = Obj("DebugCamera", null, cam.transform.position);
		debugCamera.AddComponent<Light>();
		// DebugCamera stays off unless the Host was created with debug, which sets DebugTools
		// before any level is built.
		debugCamera.AddComponent<DebugCamera>().enabled = DebugTools;

		GameObject finish = Obj("Finish");
		finish.tag = "Finish";
		finish.transform.position = Track.At(Track.FinishAt, 0, 3);
		finish.transform.rotation = Track.Tilt;
		// The trigger is 40 m wider than the track, reaching the snow beyond both walls. Its box
		// is centred 3 m above the surface at 400 m, so its 8 m height spans from 1 m below the
		// surface to 7 m above it.
		Box(finish, new Vector3(Track.Width + 40, 8, 2), true);
		finish.AddComponent<EndLocationTrigger>();
		var score = finish.AddComponent<EndScore>();
		score.current = skin;
		score.enabled = false;

		// Two breakable trees stand at 100 m and 300 m, 16 m right and 16 m left of the centre
		// line.
		Marker("Tree_0", "Tree", 100, 16, new Vector3(1, 1.2f, 1)).AddComponent<BreakTreeCollision>();
		Marker("Tree_1", "Tree", 300, -16, new Vector3(1, 1.2f, 1)).AddComponent<BreakTreeCollision>();
		// A branch at head height: only the helmet meets it.
		Marker("Branch", "Tree", 220, 16, new Vector3(3, 1, 1), 1.5f);

		// Tutorial0 gets nine 40 m wide gates, every 40 m from 20 m down to 340 m.
		if (level == "Tutorial0")
			for (int i = 0; i < 9; i++) Marker("Flag_" + i, "NoHeadCollision", 20 + 40 * i, 0, new Vector3(40, 6, 1)).AddComponent<TutFlagCollision>();
		else if (level == "Tutorial1")
			for (int i = 0; i < 4; i++) Marker("Bonus_Tutorial_JUMP_1", "NoHeadCollision", 60 + 80 * i, 0, new Vector3(40, 6, 1)).AddComponent<TutBonusController>();
		else if (level == "Tutorial2")
			for (int i = 0; i < 6; i++)
			{
				// Markers 0-1 are dollars, 2-3 cups and 4-5 jumps, at 40, 90, 130, 220, 280 and
				// 340 m.
				string name = i < 2 ? "Golden_dollar_LOD0" : i < 4 ? "Cup_01" : "Bonus_Tutorial_JUMP_1";
				GameObject marker = Marker(name, "NoHeadCollision", new[] { 40, 90, 130, 220, 280, 340 }[i], 0, new Vector3(40, 6, 1));
				marker.AddComponent<TutBonusController>();
				// Each dollar gets a new Golden_dollar parent of its own, and reparenting keeps
				// the world position Marker set.
				if (i < 2) marker.transform.parent = Obj("Golden_dollar").transform;
			}
		// flank1 alone gets the avalanche; flank2 and flank4 get the helicopter.
		if (level == "flank1") AvalanchePoints();
		if (level == "flank2" || level == "flank4") Helicopter();
		Scenery(level);
	}

	/// <summary>A box on the track, s metres down and x across, its base h above the surface.</summary>
	static GameObject Marker(string name, string tag, float s, float x, Vector3 size, float h = 0)
	{
		// The trigger box's centre is raised half its height along the slope normal, so its base
		// sits at h: a 6 m tall marker with h 0 spans 0 to 6 m above the surface.
		GameObject g = Obj(name);
		g.tag = tag;
		g.transform.position = Track.At(s, x, h);
		g.transform.rotation = Track.Tilt;
		Box(g, size, true, new Vector3(0, size.y / 2, 0));
		return g;
	}

	static void Terrain()
	{
		// Every slab's renderer uses lightmap index 0, so this single entry must exist.
		LightmapSettings.lightmaps = new[] { new LightmapData { lightmapFar = Tex("Lightmap") } };
		// The snow goes on 20 m beyond each wall.
		Slab("Terrain_upper", 0, Track.Edge, 0, new Vector3(Track.Width + 40, 10, Track.Edge), -5);
		// The lower slab runs 300 m, from 150 to 450 m, and its midpoint at 300 m is past the
		// edge, so At lowers it by the drop.
		Slab("Terrain_lower", Track.Edge, Track.End, 0, new Vector3(Track.Width + 40, 10, Track.End - Track.Edge), -5);
		foreach (float side in new[] { -1f, 1f })
		{
			// Walls are 1 m thick, centred 0.5 m outside the 30 m half-width, so their inner faces
			// are at ±30 m. Placing them at h 2 with a height of 4 puts their base on the snow.
			Slab("Wall_upper", 0, Track.Edge, side * (Track.Width / 2 + 0.5f), new Vector3(1, 4, Track.Edge), 2);
			Slab("Wall_lower", Track.Edge, Track.End, side * (Track.Width / 2 + 0.5f), new Vector3(1, 4, Track.End - Track.Edge), 2);
		}
		// Rocks on the right just below where riders come down from the drop, their top a little above the snow.
		Slab("Rocks", 190, 240, 20, new Vector3(16, 0.3f, 50), -0.1f).tag = "Rock";
		// A bank on the left that climbs 15 degrees the way the track runs, its upper edge at the snow.
		Transform bank = Slab("Bank", 260, 266, -20, new Vector3(8, 1, 6), 0).transform;
		// This replaces the slope tilt: -15 degrees about x makes the box rise as it goes forward
		// instead of falling with the slope.
		bank.rotation = Quaternion.Euler(-15, 0, 0);
		// The centre is offset along the bank's own axes, 3 m forward and 0.5 m down. The back end
		// of the 6 m by 1 m box therefore has its top edge exactly at the point 260 m down and 20
		// m left.
		bank.position = Track.At(260, -20) + bank.rotation * new Vector3(0, -0.5f, 3);
	}

	static GameObject Slab(string name, float from, float to, float x, Vector3 size, float h)
	{
		GameObject g = Obj(name);
		// Every slab, the walls, rocks and bank included, is on layer 8 and tagged
		// NoHeadCollision; the caller re-tags Rocks afterwards.
		g.layer = 8;
		g.tag = "NoHeadCollision";
		// The centre lies h along the normal at the midpoint between from and to. A 10 m thick
		// slab at h -5 therefore has its top on the surface. The midpoint alone decides whether
		// the whole slab is lowered by the drop.
		g.transform.position = Track.At((from + to) / 2, x, h);
		g.transform.rotation = Track.Tilt;
		Box(g, size, false);
		MeshRenderer r = Renderer(g, "snow");
		r.lightmapIndex = 0;
		// A blank blend mask: no rocky ground painted on the snow.
		r.material.SetTexture("_BlendMaskTex", Tex("BlendMask"));
		return g;
	}

	static Joystick Stick(string name, Rect inset, bool move)
	{
		GameObject g = Obj(name);
		var gui = g.AddComponent<GUITexture>();
		gui.texture = Tex(name);
		gui.pixelInset = inset;
		var stick = g.AddComponent<Joystick>();
		stick.move = move;
		return stick;
	}

	static void AvalanchePoints()
	{
		GameObject root = Obj("Avalanche");
		var controller = root.AddComponent<AvalancheController>();
		// The avalanche mesh starts hidden; the controller takes both its mesh and its audio
		// source from this root.
		controller.mesh = root.AddComponent<SkinnedMeshRenderer>();
		controller.mesh.enabled = false;
		controller.audioA = root.AddComponent<AudioSource>();
		Clips(root, "flank1_5", "flank1_1", "flank1_2");
		// Two trigger points span the full 60 m width at 60 m and 250 m; they are reparented after
		// placement, so they keep their world positions.
		foreach (var point in new[] { new { name = "flank1_1", s = 60f }, new { name = "flank1_2", s = 250f } })
		{
			GameObject p = Marker(point.name, "NoHeadCollision", point.s, 0, new Vector3(Track.Width, 6, 1));
			p.transform.parent = root.transform;
			p.AddComponent<Avalanche_point>();
		}
	}

	static void Helicopter()
	{
		GameObject heli = Obj("Helicopter");
		var helicopter = heli.AddComponent<Helicopter>();
		helicopter.audioS = heli.AddComponent<AudioSource>();
		helicopter.audioS.clip = Clip("heli");
		Clips(heli, "heli_in", "heli_idle", "heli_out");
		Transform t = heli.transform;
		// Each part becomes a child of the one before it, giving copter_root > kopter >
		// pers_position, with loc_position 3 m above the last.
		foreach (string part in new[] { "copter_root", "kopter", "pers_position" })
			t = Obj(part, t).transform;
		Obj("loc_position", t, new Vector3(0, 3, 0));
		Obj("camera", heli.transform, new Vector3(0, 4, -10));
	}

	/// <summary>The small scene scripts, where a level puts them.</summary>
	static void Scenery(string level)
	{
		GameObject snow = Obj("SnowFall");
		snow.AddComponent<ParticleSystem>();
		snow.AddComponent<SnowFall>();
		GameObject boards = Obj("Billboards");
		// The billboards stand 120 m down, 24 m left and 2 m up, with two children 30 m apart
		// along local z.
		boards.transform.position = Track.At(120, -24, 2);
		boards.AddComponent<BilboardsRotate>();
		for (int i = 0; i < 2; i++) Obj("Billboard_" + i, boards.transform, new Vector3(0, 0, i * 30));
		GameObject forest = Obj("Forest");
		forest.AddComponent<CombineChildren>();
		// Forest sits at the origin, so using the world point Track.At(50, 26) as the pine's local
		// position puts the pine exactly there.
		Renderer(Obj("Pine", forest.transform, Track.At(50, 26)));
		GameObject house = Obj("House");
		house.transform.position = Track.At(80, -26);
		Renderer(house, "house");
		house.AddComponent<HouseSelMaterial>();
		Obj("Direction").AddComponent<DirectionHighlight>();
	}

	// ---------------------------------------------------------------- prefabs

	/// <summary>A rider's body, the player's or the NPC's: its tag, layer, rigidbody, box, clips, IK legs and board.</summary>
	static GameObject Body(string name, string tag, string[] clips)
	{
		GameObject g = Obj(name);
		g.tag = tag;
		// Bodies use layer 11, as does the rider's Head trigger, apart from the ground's layer 8.
		g.layer = 11;
		g.AddComponent<Rigidbody>().useGravity = false;
		// The 1.6 m tall box is centred 0.9 m up, so it spans from 0.1 m to 1.7 m above the body's
		// origin.
		Box(g, new Vector3(0.6f, 1.6f, 1.2f), false, new Vector3(0, 0.9f, 0));
		Clips(g, clips);
		Obj("ikLeft", g.transform).AddComponent<ownIkLimb>();
		Obj("ikRight", g.transform).AddComponent<ownIkLimb>();
		// The board's mesh has only bounds: 1.5 m long, 0.3 m wide and 5 cm thick, centred on the
		// body's origin.
		Obj("board", g.transform).AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(0.3f, 0.05f, 1.5f)) };
		return g;
	}

	static GameObject Rider(string name)
	{
		GameObject r = Body(name, "Player", RiderClips);
		r.rigidbody.freezeRotation = true;
		r.AddComponent<AudioSource>();
		var mover = r.AddComponent<MoveController>();
		// MoveController, Animator_OWN and SnowTrack all start disabled on the prefab.
		mover.enabled = false;
		// The ground rays start 0.7 m ahead and 0.7 m behind the body, 10 cm up.
		mover.trRayForward = Obj("rayForward", r.transform, new Vector3(0, 0.1f, 0.7f)).transform;
		mover.trRayBack = Obj("rayBack", r.transform, new Vector3(0, 0.1f, -0.7f)).transform;
		mover.head = Obj("head", r.transform, new Vector3(0, 1.75f, 0)).transform;
		r.AddComponent<Animator_OWN>().enabled = false;
		r.AddComponent<MoveDebug>().enabled = DebugTools;
		var sounds = r.AddComponent<SoundsController>();
		sounds.move = Clip("move"); sounds.move_rock = Clip("move_rock"); sounds.down = Clip("down");
		sounds.left = Clip("left"); sounds.right = Clip("right"); sounds.cloths = Clip("cloths");
		sounds.flagRight = Clip("flagRight"); sounds.flagWrong = Clip("flagWrong"); sounds.arpa = Clip("arpa"); sounds.click = Clip("click");
		foreach (string source in new[] { "audioMain", "audioTurns", "audioDown" })
			Obj(source, r.transform).AddComponent<AudioSource>();

		GameObject board = r.transform.Find("board").gameObject;
		board.AddComponent<SnowTrack>().enabled = false;
		foreach (string trail in new[] { "lt", "rt" })
			Obj(trail, board.transform).AddComponent<SkinnedMeshRenderer>();
		GameObject eff = Obj("eff", board.transform);
		// For each side, eff_L5 or eff_R5 sits under eff and holds the 2 and 3 eff and loc objects
		// of that side as its children.
		foreach (string side in new[] { "L", "R" })
		{
			GameObject bone = Obj("eff_" + side + "5", eff.transform);
			foreach (string part in new[] { "eff_" + side + "2", "eff_" + side + "3", "loc_" + side + "3", "loc_" + side + "2" })
				Obj(part, bone.transform);
		}
		board.AddComponent<BoardSnowEffect>();

		// The goofy points lie ahead of the body and the regular ones behind it; the regular
		// camera child is turned 180 degrees.
		Obj("pointDirectGoofy", r.transform, new Vector3(0, 0.5f, 1.2f));
		Obj("pointDirectRegular", r.transform, new Vector3(0, 0.5f, -1.2f));
		GameObject pointIn = Obj("pointIn", r.transform, new Vector3(0, 0.5f, 0));
		Obj("pointInGoofy", pointIn.transform, new Vector3(0, 0, 0.5f));
		Obj("pointInRegular", pointIn.transform, new Vector3(0, 0, -0.5f));
		GameObject camera = Obj("camera", r.transform, new Vector3(0, 1.2f, 0));
		Obj("goofy", camera.transform);
		Obj("regular", camera.transform).transform.localRotation = Quaternion.Euler(0, 180, 0);
		Obj("Braking_snow", r.transform).AddComponent<ParticleSystem>();
		// Head, with a capital H, at the same 1.75 m height as the lowercase head given to
		// MoveController, carries the 0.3 m trigger box that HeadCollision uses.
		GameObject head = Obj("Head", r.transform, new Vector3(0, 1.75f, 0));
		head.layer = 11;
		Box(head, new Vector3(0.3f, 0.3f, 0.3f), true);
		head.AddComponent<HeadCollision>();
		return r;
	}

	static GameObject Npc(string name)
	{
		GameObject n = Body(name, "NPC", NpcClips);
		// NPC bodies are kinematic, so the physics simulation does not move them.
		n.rigidbody.isKinematic = true;
		n.transform.Find("board").gameObject.AddComponent<SnowTrackNPC>();
		Obj("locator", n.transform, new Vector3(0, 1, 0));
		n.AddComponent<NPCcontroller>();
		return n;
	}

	static GameObject NpcLights()
	{
		GameObject lights = Obj("NPClights");
		for (int i = 0; i < 2; i++) Obj("Light_" + i, lights.transform).AddComponent<Light>();
		return lights;
	}

	static GameObject Avalanche()
	{
		GameObject a = Obj("hero_lavina");
		var avalanche = a.AddComponent<Avalanche>();
		avalanche.avalancheLoop = Clip("avalanche_loop");
		avalanche.rends = new[] { Renderer(Obj("Snow_0", a.transform)), Renderer(Obj("Snow_1", a.transform)) };
		// Both snow renderers start hidden.
		foreach (MeshRenderer r in avalanche.rends) r.enabled = false;
		a.AddComponent<AudioSource>().clip = Clip("avalanche");
		Clips(a, "idle");
		return a;
	}

	/// <summary>Eight gates down from a start point; a straight run passes each on its correct side.</summary>
	static GameObject Route(float x)
	{
		GameObject route = Obj("Route");
		// Gates are 30 m apart above the drop, then 40 m apart below it after a gap across the
		// edge, ending at 330 m, before the finish at 400 m.
		float[] gates = { 30, 60, 90, 120, 210, 250, 290, 330 };
		GameObject previous = null;
		for (int k = 0; k < gates.Length; k++)
		{
			GameObject point = Obj("CheckPoint_" + k.ToString("000"), route.transform);
			// Gates alternate 2 m either side of the start x: from loc_0, where x is -8, they sit
			// at -6, -10, -6 and so on.
			point.transform.position = Track.At(gates[k], k % 2 == 0 ? x + 2 : x - 2);
			// Odd gates face uphill; FlagsLogic turns them round.
			point.transform.rotation = Quaternion.Euler(0, k % 2 == 0 ? 0 : 180, 0);
			var flag = point.AddComponent<CheckpointFlag>();
			GameObject banner = Obj("flag", point.transform);
			Clips(banner, "flag_wave");
			banner.AddComponent<LineRenderer>();
			Renderer(Obj("model", banner.transform));
			// Each gate links to the next through nextCheckpoint, which the last gate leaves
			// unset.
			if (previous != null) previous.GetComponent<CheckpointFlag>().nextCheckpoint = point;
			previous = point;
		}
		return route;
	}

	static GameObject Bonus(string name, Transform parent, float s, float x, Vector3 size)
	{
		// Bonuses are Markers, so their boxes rest on the surface; reparenting keeps their world
		// positions.
		GameObject g = Marker(name, "NoHeadCollision", s, x, size);
		g.transform.parent = parent;
		g.AddComponent<BonusController>();
		return g;
	}

	static GameObject Dollars()
	{
		GameObject dollars = Obj("Dollars");
		// Three lanes, at x -8, 0 and 8, times seven distances give 21 dollars.
		foreach (float x in new[] { -8f, 0f, 8f })
			foreach (float s in new[] { 40f, 80f, 120f, 200f, 240f, 280f, 320f })
				Bonus("Golden_dollar", dollars.transform, s, x, new Vector3(2, 2, 2));
		return dollars;
	}

	static GameObject Cups()
	{
		GameObject cups = Obj("Cups");
		cups.AddComponent<CupsSetColors>();
		int n = 1;
		foreach (float x in new[] { -8f, 0f, 8f })
			foreach (float s in new[] { 100f, 220f, 320f })
			{
				// n++ names the cups Cup_01 to Cup_09, lane by lane starting from x -8.
				GameObject cup = Bonus("Cup_0" + n++, cups.transform, s, x, new Vector3(2, 2, 2));
				Renderer(Obj("Stars_particles", cup.transform));
			}
		return cups;
	}

	static GameObject Jumps()
	{
		GameObject jumps = Obj("Jumps");
		foreach (float s in new[] { 60f, 130f, 230f, 310f })
			Bonus("Bonus_Tutorial_JUMP_1", jumps.transform, s, Track.StartX("loc_0"), new Vector3(4, 3, 2));
		return jumps;
	}
}

/// <summary>
/// The level's track: a 20 degree slope from the top, a 40 m drop at 150 m, the finish at 400 m and
/// the end at 450 m; 60 m wide.
/// </summary>
public static class Track
{
	/// <summary>
	/// Slope is in degrees; the other five constants are in metres.
	/// </summary>
	public const float Slope = 20f, Edge = 150f, Drop = 40f, End = 450f, FinishAt = 400f, Width = 60f;
	public static readonly Vector3 Top = new Vector3(0, 150, 0);
	public static readonly Quaternion Tilt = Quaternion.Euler(Slope, 0, 0);
	/// <summary>
	/// Down is the unit direction down the slope, about (0, -0.342, 0.940) for 20 degrees; Normal
	/// is perpendicular to it.
	/// </summary>
	public static Vector3 Down { get { return Tilt * Vector3.forward; } }
	public static Vector3 Normal { get { return Tilt * Vector3.up; } }

	/// <summary>
	/// Any name other than loc_0 or loc_1 gives 8.
	/// </summary>
	public static float StartX(string loc) { return loc == "loc_0" ? -8 : loc == "loc_1" ? 0 : 8; }

	/// <summary>How far down the track a point is: the s of At.</summary>
	public static float Along(Vector3 p)
	{
		// Points past the edge, judged by z, are raised by Drop to undo At's lowering, and the dot
		// product ignores height along Normal. At(200, 0) is y 41.6, z 187.9. Raised, it gives (0,
		// -68.4, 187.9)·Down ≈ 200.
		if (p.z > At(Edge, 0).z) p.y += Drop;
		return Vector3.Dot(p - Top, Down);
	}

	/// <summary>The point s metres down the slope, x across, h above the surface.</summary>
	public static Vector3 At(float s, float x, float h = 0)
	{
		Vector3 p = Top + new Vector3(x, 0, 0) + Down * s + Normal * h;
		// Only s strictly above Edge is lowered, so At(150) is on the lip and At(150.1) lies 40 m
		// lower.
		if (s > Edge) p.y -= Drop;
		return p;
	}
}
