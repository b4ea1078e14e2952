// Stand-in for the Unity engine's runtime services (Time, Application, Screen, PlayerPrefs,
// Resources, Debug, QualitySettings, WWW) for this project's build. Paths, the screen, the system
// language and the folder that stands for remote URLs come from StandIn.Settings, set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Engine.inFixedStep ? Engine.fixedTime : Engine.time; } }
		public static float deltaTime { get { return Engine.inFixedStep ? Engine.FixedDeltaTime : Engine.deltaTime; } }
		public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
	}

	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { English, Russian, Unknown }

	public static class Application
	{
		public static string persistentDataPath { get { return Settings.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Settings.StreamingAssetsPath; } }
		public static SystemLanguage systemLanguage { get { return Settings.SystemLanguage; } }
		/// <summary>The game is a phone game; the stand-in answers as the phone it was built for.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int levelCount { get { return Engine.SceneCount; } }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
			Engine.LastOpenedUrl = url;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get { return Settings.ScreenWidth; } }
		public static int height { get { return Settings.ScreenHeight; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static bool lockCursor;
		public static int sleepTimeout;
	}

	public static class QualitySettings
	{
		static int level;
		public static int masterTextureLimit;
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void LogWarning(object message) { Engine.Write("WARNING " + message); }
		public static void LogError(object message) { Engine.Error(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string message) : base(message) { }
	}

	/// <summary>Kept in a file under persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FileName { get { return Path.Combine(Settings.PersistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Unload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FileName))
					foreach (string line in File.ReadAllLines(FileName))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Settings.PersistentDataPath);
			File.WriteAllLines(FileName, Values.Select(kv => kv.Key + "\t" + kv.Value));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string s;
			float v;
			return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}
	}

	/// <summary>
	/// What the host registered under a path (prefabs that carry the game's scripts); art is a blank
	/// placeholder by its folder: Sounds a silent clip, Textures a blank texture, GUIskins a skin,
	/// Particles an object with a particle system.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path)
		{
			Object o;
			if (loaded.TryGetValue(path, out o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string folder = path.Split('/')[0];
			if (folder == "Sounds") o = new AudioClip { name = name };
			else if (folder == "Textures") o = new Texture2D { name = name };
			else if (folder == "GUIskins") o = new GUISkin { name = name };
			else if (folder == "Particles")
				o = new GameObject(name, () =>
				{
					var g = new GameObject(name);
					g.AddComponent<ParticleSystem>();
					return g;
				});
			else o = Engine.LoadPrefab(path);
			if (o == null) Debug.LogWarning("Resources.Load: nothing at " + path);
			else loaded[path] = o;
			return o;
		}
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>
	/// Reads file:// URLs and plain paths; an http(s) URL is read from the local folder that
	/// Settings.UrlFolders maps its scheme and host to, so no run reaches a server.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		public readonly string url;
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		internal bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			string file = Settings.LocalFileFor(url);
			if (file != null && File.Exists(file)) bytes = File.ReadAllBytes(file);
			else
			{
				bytes = new byte[0];
				error = "404 Not Found: " + url;
			}
			Debug.Log("WWW " + url + (error == null ? string.Empty : " -> " + error));
		}

		/// <summary>Takes the PNG's size; any other image keeps the texture as it is.</summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				tex.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				tex.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			tex.name = url.Substring(url.LastIndexOf('/') + 1);
		}

		public void Dispose() { }
	}
}

namespace StandIn
{
	/// <summary>The host's settings for the stand-in.</summary>
	public static class Settings
	{
		public static string PersistentDataPath, StreamingAssetsPath;
		public static UnityEngine.SystemLanguage SystemLanguage;
		public static int ScreenWidth, ScreenHeight;
		/// <summary>"https://host" prefixes mapped to local folders.</summary>
		public static readonly Dictionary<string, string> UrlFolders = new Dictionary<string, string>();

		static Settings() { Reset(); }

		internal static void Reset()
		{
			PersistentDataPath = Path.Combine(Path.GetTempPath(), "snowboard-data");
			StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			SystemLanguage = UnityEngine.SystemLanguage.English;
			ScreenWidth = 1280;
			ScreenHeight = 720;
			UrlFolders.Clear();
		}

		internal static string LocalFileFor(string url)
		{
			if (url.StartsWith("file://")) return url.Substring("file://".Length);
			if (!url.Contains("://")) return url;
			foreach (KeyValuePair<string, string> map in UrlFolders)
				if (url.StartsWith(map.Key))
					return Path.Combine(map.Value, url.Substring(map.Key.Length).TrimStart('/'));
			return null;
		}
	}
}
