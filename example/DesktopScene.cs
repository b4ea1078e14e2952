using UnityEngine;
using StandIn;
using static Build;

/// <summary>
/// The desktop menu (MainMenu), with just the objects, names, tags and public fields that its
/// scripts look up. Its textures are blank placeholders whose names are what the host prints and
/// presses.
/// </summary>
static class DesktopScene
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", Build);
	}

	static void Build()
	{
		GameObject cam = Camera("Main Camera");
		cam.transform.position = new Vector3(0, 1, -10);
		// Fading out before the load: the default type keeps this camera into the level.
		cam.AddComponent<SplashScreen>().splashType = SplashScreen.SplashType.FadeOutThenLoadNextLevel;
		var menu = cam.AddComponent<MainMenu>();
		menu.logo = Tex("Logo");
		menu.playNow_up = Tex("Play");
		menu.playNow_down = Tex("Play_down");
		menu.exit_up = Tex("Exit");
		menu.exit_down = Tex("Exit_down");
		menu.sett_up = Tex("Settings");
		menu.sett_down = Tex("Settings_down");
		// Each set lights the level it stands for.
		menu.beginer = new Texture[] { Tex("Beginner_lit"), Tex("Advanced"), Tex("Professional") };
		menu.medium = new Texture[] { Tex("Beginner"), Tex("Advanced_lit"), Tex("Professional") };
		menu.extrim = new Texture[] { Tex("Beginner"), Tex("Advanced"), Tex("Professional_lit") };
		menu.joystick = new Texture[] { Tex("Joystick_lit"), Tex("Accelerator") };
		menu.accelerator = new Texture[] { Tex("Joystick"), Tex("Accelerator_lit") };
		// Only its messages: no joysticks and no rider.
		cam.AddComponent<CursorController>();

		GameObject rider = Obj("Rider", null, new Vector3(0, 0, -5));
		rider.tag = "Player";
		foreach (string part in new[] { "board_man", "body_men", "board_woman", "body_woman" })
			Obj(part, rider.transform).AddComponent<SkinnedMeshRenderer>();

		GameObject back = Obj("Back", null, new Vector3(0, 1, 10));
		Renderer(back, "Back");
		back.AddComponent<BackScale>();
		Obj("Main_menu_particle").AddComponent<ParticleSystem>();
	}
}
