// Stand-ins for the pieces of the Play Games plug-in that the game's scripts use but that src/ does
// not hold: PlayGamesPlatform (DebugLogEnabled, Activate, Instance.Events.IncrementEvent), the
// GooglePlayGames.BasicApi.Events namespace, PlatformConfiguration and the Android Status type. No
// service is reached; an event increment is logged.
using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi.Events;

	public sealed class PlayGamesPlatform
	{
		sealed class EventsClient : IEventsClient
		{
			public void IncrementEvent(string eventId, uint stepsToIncrement)
			{
				Debug.Log("PlayGames event " + eventId + " +" + stepsToIncrement);
			}
		}

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }
		public IEventsClient Events { get; private set; }

		internal static void Reset() { Instance = null; }

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("PlayGamesPlatform.Activate");
			Instance = new PlayGamesPlatform { Events = new EventsClient() };
			return Instance;
		}
	}
}
