using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A host on a fresh data folder, as the program starts it.</summary>
static class TestHost
{
	public static Host Start(string dataDir = null, SystemLanguage language = SystemLanguage.English, int seed = 1, bool debug = false)
	{
		dataDir = dataDir ?? NewFolder();
		// Advert counts its showings in a static, as the running game does across scenes.
		typeof(Advert).GetField("showQty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		// A launch starts with nothing read yet: no profile, texts or achievements.
		Base.profile = default(Base.MainData);
		Base.texts = null;
		Base.achivments = null;
		return new Host(dataDir, seed, language, debug: debug);
	}

	/// <summary>Starts and runs until the menu has slid in.</summary>
	public static Host Menu(string dataDir = null, SystemLanguage language = SystemLanguage.English)
	{
		Host host = Start(dataDir, language);
		host.Run("wait 3");
		return host;
	}

	/// <summary>Saves the profile and boards in memory as the game does, then launches again on the same folder.</summary>
	public static Host SaveAndRestart(SystemLanguage language = SystemLanguage.English)
	{
		Saver.BinarySave(Base.Instance.boards, Base.fileBoards);
		Saver.EncryptBinarySave(Base.profile, Base.fileProfile);
		return Menu(Application.persistentDataPath, language);
	}

	/// <summary>Runs the commands one after another: each press must find its control, no script may fail.</summary>
	public static void Do(this Host host, params string[] commands)
	{
		foreach (string command in commands) host.Run(command);
		Assert.DoesNotContain(host.Lines, line => line.StartsWith("no visible control") || line.StartsWith("bad command"));
		Assert.Empty(StandIn.Engine.Errors);
	}

	/// <summary>The engine's log lines that hold the text.</summary>
	public static string[] Logged(string text) { return StandIn.Engine.Log.Where(l => l.Contains(text)).ToArray(); }

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "snowboard-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}
}
