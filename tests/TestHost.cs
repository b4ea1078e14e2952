using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A host on a fresh data folder, as the program starts it.</summary>
static class TestHost
{
	public static Host Start(string dataDir = null, SystemLanguage language = SystemLanguage.English, int seed = 1)
	{
		dataDir = dataDir ?? NewFolder();
		// Advert counts its showings in a static, as the running game does across scenes.
		typeof(Advert).GetField("showQty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		return new Host(dataDir, seed, language);
	}

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "snowboard-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}
}
