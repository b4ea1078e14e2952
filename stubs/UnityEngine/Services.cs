// Stand-ins for the services the game's scripts call through the Unity engine: Unity Ads
// (UnityEngine.Advertisements.Advertisement) and Social (the local user's sign-in, achievements,
// scores and their UIs). They reach no server: each call is logged, the ad service is ready once
// initialised and the sign-in succeeds.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: local user signed in");
				callback(true);
			}
		}

		static LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }
		internal static void Reset() { user = new LocalUser(); }
		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress " + id + " " + progress);
			callback(user.authenticated);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore " + board + " " + score);
			callback(user.authenticated);
		}
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		internal static void Reset() { isInitialized = false; }
		public static void Initialize(string gameId, bool testMode)
		{
			Debug.Log("Advertisement.Initialize " + gameId + (testMode ? " (test mode)" : string.Empty));
			isInitialized = true;
		}
		public static bool IsReady() { return isInitialized; }
		public static void Show() { Debug.Log("Advertisement.Show video"); }
	}
}
