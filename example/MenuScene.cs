using UnityEngine;
using StandIn;
using static Build;

/// <summary>
/// The phone menu (scene 0) and the Music prefab, with just the objects, names, tags and public
/// fields that the menu's scripts look up.
/// </summary>
static class MenuScene
{
	// The store's carousel: 15 boards 24 degrees apart around the platform, board i in front of
	// rayPoint when the platform's yaw is i*24+3.
	static readonly Vector3 platformCenter = new Vector3(4.2f, 0.5f, -6f);
	const float radius = 2f;

	public static void Register()
	{
		Engine.RegisterScene("Menu", Build);
		Engine.RegisterPrefab("Prefabs/Music", Music);
	}

	static void Build()
	{
		// The camera comes first, so its scripts start before Base's: Base.Start reaches
		// Main_menu_start._mainMenu at once when the profile is already loaded.
		GameObject cam = Camera("Main Camera");
		cam.transform.position = new Vector3(0, 1, -10);
		var menu = cam.AddComponent<Main_menu_start>();
		menu.snowParticles = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			menu.snowParticles[i] = Obj("Snow_" + i, cam.transform);
			menu.snowParticles[i].AddComponent<ParticleSystem>();
			menu.snowParticles[i].SetActive(false);
		}
		menu._BackGround_fade = Obj("BackGround_fade", cam.transform, new Vector3(0, 0, 1));
		Renderer(menu._BackGround_fade);
		menu.frozen = Tex("frozen");
		menu.decoration = Tex("decoration");
		cam.AddComponent<SplashScreen>();
		// UI_first_start writes the first start's defaults before Options_menu reads them.
		cam.AddComponent<UI_first_start>();
		var options = cam.AddComponent<Options_menu>();
		options._VideoIcon = Tex("VideoIcon");
		options._ControllerIcon = Tex("ControllerIcon");
		options._LangIcon = Tex("LangIcon");
		options._SoundIcon = Tex("SoundIcon");
		// The banner waits behind the camera; Advert moves it to local z 6, in front.
		GameObject advert = Obj("Advert", cam.transform, new Vector3(0, 0, -1));
		advert.layer = 10;
		Box(advert, new Vector3(4, 2, 0.1f), false);
		Renderer(advert);
		advert.AddComponent<Advert>();
		Obj("Ads").AddComponent<ShowAdOnStart>().gameId = "1000001";

		GameObject boards = Obj("Boards");
		var data = boards.AddComponent<Base>();
		data.skin = new GUISkin { name = "Menu_skin" };
		for (int i = 0; i < 15; i++)
			Renderer(Obj("board_" + i, boards.transform), "board_" + i);

		GameObject storeObject = Obj("Store");
		var store = storeObject.AddComponent<Store>();
		GameObject platform = Obj("Platform", storeObject.transform, platformCenter);
		var spin = platform.AddComponent<Rigidbody>();
		spin.useGravity = false;
		spin.angularDrag = 1f;
		store._DetailTile = Tex("DetailTile");
		store.lock_tex = Tex("lock");
		for (int i = 0; i < 15; i++)
		{
			float yaw = i * 24 + 3;
			GameObject board = Obj("Board_" + i, platform.transform,
				new Vector3(radius * (float)System.Math.Sin(yaw * System.Math.PI / 180), 0, -radius * (float)System.Math.Cos(yaw * System.Math.PI / 180)));
			board.transform.localRotation = Quaternion.Euler(0, -yaw, 0);
			Box(board, new Vector3(0.5f, 1.6f, 0.15f), false);
			MeshRenderer r = Renderer(board, "board_" + i);
			r.material.SetTexture("_Detail", store._DetailTile);
		}
		store._platform = platform.transform;
		store.rayPoint = Obj("RayPoint", storeObject.transform, platformCenter - new Vector3(0, 0, radius + 0.6f)).transform;

		GameObject profileObject = Obj("Profile");
		var profile = profileObject.AddComponent<Profile>();
		GameObject rider = Obj("Rider", profileObject.transform, new Vector3(0, 0, -5));
		rider.AddComponent<Animation>();
		profile.menuCharInstall = rider.AddComponent<MenuCharInstall>();
		GameObject man = Obj("Man", rider.transform);
		man.AddComponent<Animation>();
		// menuBoard is indexed by skin: 0 Jackson, 1 Sarah, 2 Andy, 3 Santa.
		store.menuBoard = new[] { Model(man, "Jackson"), Model(rider, "Sarah"), Model(man, "Andy"), Model(man, "Santa") };
	}

	/// <summary>A menu rider: a box to tap, an animation, and the board that shows the current texture.</summary>
	static Transform Model(GameObject parent, string name)
	{
		GameObject model = Obj(name, parent.transform);
		Box(model, new Vector3(0.8f, 2f, 0.5f), false, new Vector3(0, 1, 0));
		model.AddComponent<Animation>();
		GameObject board = Obj("board", model.transform);
		Renderer(board);
		return board.transform;
	}

	static GameObject Music()
	{
		GameObject music = Obj("Music");
		music.tag = "Music";
		music.AddComponent<MusicController>();
		for (int i = 0; i < 2; i++)
			Obj("Source_" + i, music.transform).AddComponent<AudioSource>();
		return music;
	}
}
