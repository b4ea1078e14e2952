/*
 * Drives the game from text commands. The constructor resets the engine and sends its output into
 * Lines and the echo callback. It points the data and URL folders at local directories, seeds
 * Random, registers the scene builders and starts "Menu". Run parses one line, sets simulated
 * input through HostInput and advances the engine with Frames, so every action takes effect in
 * whole frames. Times in seconds become frame counts by dividing by Engine.FrameTime and rounding.
 * Print and Find read the GUI controls recorded by the most recent pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>
/// The console host: what Unity would do around the game's scripts. It registers the scenes and
/// prefabs, loads scene 0 (the phone menu) and runs one command a line, printing what it did.
/// </summary>
public sealed class Host
{
	public const string Commands =
		"wait <seconds> | frames <n> | print | press <text or style> [n] | touch <x> <y> [seconds] | " +
		"swipe <x1> <y1> <x2> <y2> [seconds] | key <name>[+<name>] [seconds] | tilt <x> <y> <z> | type <text> | load <scene> | quit " +
		"(points in pixels from the bottom left, as Unity's Input)";

	readonly Action<string> echo;
	public readonly List<string> Lines = new List<string>();

	/// <param name="dataDir">Application.persistentDataPath: the profile, boards and PlayerPrefs.</param>
	/// <param name="webDir">The folder that stands for http(s) URLs: https://host/path is read from webDir/host/path.</param>
	/// <param name="debug">The level's debug tools on: DebugCamera and the rider's MoveDebug.</param>
	public Host(string dataDir, int seed = 1, SystemLanguage language = SystemLanguage.English, string webDir = null, Action<string> echo = null, bool debug = false)
	{
		// Both culture settings are set to invariant, so parsed numbers and printed output use '.'
		// as the decimal point on any machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A null echo becomes a no-op, so Say can call it without a check.
		this.echo = echo ?? (s => { });
		Engine.Reset();
		Engine.Output = Say;
		Settings.PersistentDataPath = dataDir;
		Settings.SystemLanguage = language;
		// With no webDir, URL reads go to a "web" folder under dataDir; http and https share that
		// folder.
		webDir = webDir ?? Path.Combine(dataDir, "web");
		Settings.UrlFolders["https://"] = webDir;
		Settings.UrlFolders["http://"] = webDir;
		UnityEngine.Random.seed = seed;
		LevelScene.DebugTools = debug;
		MenuScene.Register();
		LevelScene.Register();
		DesktopScene.Register();
		Engine.Start("Menu");
	}

	void Say(string line)
	{
		Lines.Add(line);
		echo(line);
	}

	public bool Quit { get { return Engine.QuitRequested; } }

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command line; blank lines and lines starting with # are skipped.</summary>
	public void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// rest is everything after the command word, with its inner spacing kept; press, type and
		// load use it as a free-form argument.
		string rest = line.Substring(a[0].Length).Trim();
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				// Seconds become a rounded frame count: with a FrameTime of 0.02, "wait 1" would
				// run 50 frames.
				case "wait": Frames((int)Math.Round(Num(a[1]) / Engine.FrameTime)); Say(string.Format("waited {0}s", a[1])); break;
				case "frames": Frames(int.Parse(a[1])); Say("ran " + a[1] + " frames"); break;
				case "print": Print(); break;
				// With more than two words and an integer last word, that word is the 1-based
				// match index and is cut from the name. "press Play 2" presses the second "Play",
				// while "press Level 3 x" searches for the whole text "Level 3 x".
				case "press": Press(a.Length > 2 && int.TryParse(a.Last(), out int n) ? rest.Substring(0, rest.LastIndexOf(' ')) : rest,
					a.Length > 2 && int.TryParse(a.Last(), out n) ? n : 1); break;
				case "touch": Touch(new Vector2(Num(a[1]), Num(a[2])), a.Length > 3 ? Num(a[3]) : 0f); break;
				case "swipe": Swipe(new Vector2(Num(a[1]), Num(a[2])), new Vector2(Num(a[3]), Num(a[4])), a.Length > 5 ? Num(a[5]) : 0.2f); break;
				// Key names are matched to KeyCode ignoring case, so "key leftcontrol+t" holds
				// both keys; an unknown name throws ArgumentException, which is reported below.
				case "key": Key(a[1].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray(), a.Length > 2 ? Num(a[2]) : 0f); break;
				case "tilt":
					HostInput.Acceleration = new Vector3(Num(a[1]), Num(a[2]), Num(a[3]));
					Frames(1);
					Say("tilt " + HostInput.Acceleration);
					break;
				case "type": HostInput.Typed = rest; Frames(1); Say("typed '" + rest + "'"); break;
				case "load": Engine.Start(rest); Say("started " + rest); break;
				case "quit": Application.Quit(); break;
				default: Say("unknown command; commands: " + Commands); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			// Only missing arguments, unparsable numbers and unknown key names are caught and
			// echoed with the command list; any other exception propagates to the caller.
			Say("bad command '" + line + "': " + e.Message + "; commands: " + Commands);
		}
	}

	public void Frames(int n)
	{
		// The loop stops as soon as the game asks to quit, so a long wait after quit runs no more
		// frames.
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
	}

	/// <summary>The visible controls of the last GUI pass, the joysticks, the scene and the money.</summary>
	public void Print()
	{
		// Money is shown only when the profile has a name, with group separators: 1234567 prints
		// as 1,234,567.
		string money = Base.profile.name != null ? "  money $" + Base.profile.money.ToString("N0") : string.Empty;
		string rider = string.Empty;
		if (Loder.rider != null)
		{
			// The rider summary lists only RiderClips playing in Blend mode, so clips in other
			// blend modes are left out, and it names the clip of the audioMain child while that
			// child plays.
			Animation clips = Loder.rider.animation;
			AudioSource sound = Loder.rider.transform.Find("audioMain").audio;
			rider = string.Format("  rider at {0} heading {1:0} speed {2:0.0} playing {3}{4}", Loder.rider.transform.position, Loder.rider.transform.eulerAngles.y, Loder.rider.rigidbody.velocity.magnitude,
				string.Join(",", LevelScene.RiderClips.Where(c => clips.IsPlaying(c) && clips[c].blendMode == AnimationBlendMode.Blend)),
				sound.isPlaying ? " sound " + sound.clip.name : string.Empty);
		}
		Say(string.Format("== {0}  t={1:0.00}s{2}{3}", Application.loadedLevelName, Time.time, money, rider));
		// Group controls, and controls with neither text nor style, are skipped.
		foreach (GuiControl c in GUI.LastPass.Where(c => c.Visible && c.Kind != "Group" && (c.Text.Length > 0 || c.Style.Length > 0)))
			Say("  " + c);
		AudioSource[] music = MusicController.audioSources.Where(a => a != null && a.isPlaying).ToArray();
		if (music.Length > 0)
			Say("  music " + string.Join(", ", music.Select(a => string.Format("{0} volume {1:0.00}", a.clip.name, a.volume))));
		foreach (GUITexture t in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<GUITexture>()).Where(t => t != null))
			Say(string.Format("  GUITexture {0} at {1:0},{2:0} {3:0}x{4:0} (from the bottom left)", t.name, t.pixelInset.x, t.pixelInset.y, t.pixelInset.width, t.pixelInset.height));
		foreach (DebugCamera d in Engine.Objects.Select(g => g.GetComponent<DebugCamera>()).Where(d => d != null && d.enabled))
			Say(string.Format("  DebugCamera at {0} looking {1} light intensity {2:0.00} range {3:0.00}", d.transform.position, d.transform.eulerAngles, d.light.intensity, d.light.range));
	}

	/// <summary>A visible control by text or style; interactive ones first.</summary>
	public GuiControl Find(string name, int n = 1)
	{
		// Text and style are compared ignoring case. OrderBy is stable, so interactive controls
		// come first in GUI-pass order, then the rest in that order, and n counts through that
		// combined list.
		var matches = GUI.LastPass.Where(c => c.Visible &&
			(string.Equals(c.Text, name, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Style, name, StringComparison.OrdinalIgnoreCase)))
			.OrderBy(c => c.Interactive ? 0 : 1).ToList();
		// n is 1-based; fewer than n matches gives null.
		return matches.Count >= n ? matches[n - 1] : null;
	}

	/// <summary>Taps the centre of the control's visible part.</summary>
	public bool Press(string name, int n = 1)
	{
		GuiControl c = Find(name, n);
		if (c == null)
		{
			Say("no visible control '" + name + "'" + (n > 1 ? " #" + n : string.Empty));
			return false;
		}
		// The rect is clipped to the screen first, so a control partly off screen is tapped in the
		// middle of its visible part.
		float x0 = Math.Max(c.Rect.x, 0), x1 = Math.Min(c.Rect.xMax, Screen.width);
		float y0 = Math.Max(c.Rect.y, 0), y1 = Math.Min(c.Rect.yMax, Screen.height);
		// GUI rects count y down from the top, and input counts it up from the bottom. On a
		// 720-pixel screen, a rect from y 100 to 140 is tapped at y 720 - 120 = 600.
		var point = new Vector2((x0 + x1) / 2, Screen.height - (y0 + y1) / 2);
		Say(string.Format("press {0} '{1}' [{2}] at {3:0},{4:0}", c.Kind, c.Text, c.Style, point.x, point.y));
		// Echo is off here because the press line above already reports the tap.
		Touch(point, 0f, false);
		return true;
	}

	/// <summary>A finger down at the point, held for the seconds, then lifted.</summary>
	public void Touch(Vector2 point, float seconds, bool say = true)
	{
		if (say) Say(string.Format("touch {0:0},{1:0} for {2}s", point.x, point.y, seconds));
		// Runs one Began frame, then round(seconds / FrameTime) Stationary frames with the mouse
		// held at the point, then one Ended frame; 0 seconds gives two frames.
		HostInput.Finger(TouchPhase.Began, point, Vector2.zero);
		Frames(1);
		for (int i = 0; i < (int)Math.Round(seconds / Engine.FrameTime); i++)
		{
			HostInput.MouseHeld = true;
			HostInput.MousePosition = point;
			HostInput.Finger(TouchPhase.Stationary, point, Vector2.zero);
			Frames(1);
		}
		HostInput.Finger(TouchPhase.Ended, point, Vector2.zero);
		Frames(1);
	}

	/// <summary>A finger from one point to another over the seconds, then lifted.</summary>
	public void Swipe(Vector2 from, Vector2 to, float seconds)
	{
		Say(string.Format("swipe {0:0},{1:0} to {2:0},{3:0} in {4}s", from.x, from.y, to.x, to.y, seconds));
		// At least one Moved step is made, so even a zero-second swipe reaches the end point. With
		// 10 steps from (0,0) to (100,0), each step reports a delta of (10,0) and step 10 lands on
		// (100,0).
		int steps = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
		Vector2 delta = (to - from) * (1f / steps);
		HostInput.Finger(TouchPhase.Began, from, Vector2.zero);
		Frames(1);
		for (int i = 1; i <= steps; i++)
		{
			HostInput.Finger(TouchPhase.Moved, from + delta * i, delta);
			Frames(1);
		}
		HostInput.Finger(TouchPhase.Ended, to, Vector2.zero);
		Frames(1);
	}

	/// <summary>Keys down together (as Ctrl+T), held for the seconds, then up.</summary>
	public void Key(KeyCode[] keys, float seconds)
	{
		Say("key " + string.Join("+", keys) + (seconds > 0 ? " for " + seconds + "s" : string.Empty));
		foreach (KeyCode key in keys) HostInput.Press(key);
		// At least one frame runs even for 0 seconds, so every key is down for a frame before
		// release.
		Frames(1 + (int)Math.Round(seconds / Engine.FrameTime));
		foreach (KeyCode key in keys) HostInput.Release(key);
		Frames(1);
	}
}
