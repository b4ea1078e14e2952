/*
 * Initializes Unity Ads when the platform supports it, then activates Google Play Games and signs
 * the local user in, recording one event increment after a successful sign-in. Static helpers
 * report achievement progress, leaderboard scores and event increments through the Social API and
 * ignore the callback results.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

using System.Collections.Generic;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;


public class ShowAdOnStart : MonoBehaviour {
    public string gameId;
    public bool enableTestMode = true;
    static private System.Action<bool> to;
    static private System.Action<bool> tp;
    
    IEnumerator Start () {
		if (Advertisement.isSupported)
			Advertisement.Initialize(gameId, enableTestMode);
	    // Sign-in is held back until the ad service reports both initialized and ready, polling
	    // every half second for at most ten seconds; where ads are unsupported it is not held back.
	    for (int i = 0; i < 20 && Advertisement.isSupported && (!Advertisement.isInitialized || !Advertisement.IsReady ()); i++) {
        yield return new WaitForSeconds (0.5f);
    }
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        yield return new WaitForSeconds (0.5f);
        Social.localUser.Authenticate((authenticated) => {
            // A failed sign-in throws inside the callback, so the event increment below is reached
            // only for an authenticated user.
            if (!authenticated || !Social.localUser.authenticated)  throw new Exception();
            AddToEvent("EVENT_ID_PLACEHOLDER", 1);
        });
	}
    
	static public void UnlockAchive(string achv)
	{
		// A progress of 100 reports the achievement as fully completed.
		Social.ReportProgress(achv, 100, (success) => {});
	}

	static public void AddLiderboard(long score, string lbd)
	{
		Social.ReportScore(score, lbd, (success) => {});
	}
    static public void AddToEvent(string id, uint num)
    {
		// Calls made before sign-in succeeds are dropped, not queued.
		if (Social.localUser.authenticated) PlayGamesPlatform.Instance.Events.IncrementEvent(id, num);
    }

}
