/*
 * Sends game, skin and ad events to the Facebook SDK as app events. The SDK is initialized or
 * reactivated on Awake and each time the app resumes. OnEnable ties each logger to a Drakesio
 * event: skin changes, completed games, shown interstitials and watched rewarded ads. A load of
 * scene 2 is logged as a game start with the current mode.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    //
    // MonoBehaviour functions
    //

    private void Awake()
    {
        ActivateFB();
    }

    private void OnEnable()
    {
        Drakesio.Skins.Changed += LogSelectedDragonSkinEvent;
        Drakesio.Scenes.Loaded += OnSceneChange;

        Drakesio.Game.Finished += LogGameCompletedEvent;

        Drakesio.Ads.InterstitialShowed += LogWatchedInterstitialVideoEvent;
        Drakesio.Ads.RewardedAdWatched += LogWatchedRewardedVideoEvent;
    }

    private void OnDisable()
    {
        Drakesio.Skins.Changed -= LogSelectedDragonSkinEvent;
        Drakesio.Scenes.Loaded -= OnSceneChange;

        Drakesio.Game.Finished -= LogGameCompletedEvent;

        Drakesio.Ads.InterstitialShowed -= LogWatchedInterstitialVideoEvent;
        Drakesio.Ads.RewardedAdWatched -= LogWatchedRewardedVideoEvent;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only resuming, with pauseStatus false, reactivates the SDK; pausing does nothing.
        if (!pauseStatus)
        {
            ActivateFB();
        }
    }

    //
    // Events
    //

    private void LogGameStartedEvent(GameMode mode)
    {
        // Any mode other than Classic is logged as "royale".
        var parameters = new Dictionary<string, object> { ["mode"] = mode == GameMode.Classic ? "timed" : "royale" };
        FB.LogAppEvent("GameStarted", parameters: parameters);
    }

    /// <summary>
    /// position is received but not sent, and the value PlayInfo passes as xp arrives here as
    /// score.
    /// </summary>
    private void LogGameCompletedEvent(int position, int score, int kills, int level, GameMode mode)
    {
        var parameters = new Dictionary<string, object>
        {
            ["score"] = score,
            ["kills"] = kills,
            ["level"] = level,
            ["mode"] = mode == GameMode.Classic ? "timed" : "royale"
        };
        FB.LogAppEvent("GameCompleted", parameters: parameters);
    }

    private void LogWatchedRewardedVideoEvent(AdsManager.RewardedSegment segment)
    {
        // The placement is the segment's tag, for example "continue" or "start-bigger".
        var parameters = new Dictionary<string, object> { ["placement"] = segment.GetTag() };
        FB.LogAppEvent("WatchedRewardedVideo", parameters: parameters);
    }

    private void LogWatchedInterstitialVideoEvent()
    {
        FB.LogAppEvent("WatchedInterstitialVideo");
    }

    private void LogSelectedDragonSkinEvent(Skin skin)
    {
        var parameters = new Dictionary<string, object>
        {
            ["dragon_skin_name"] = skin.Name
        };
        FB.LogAppEvent("SelectedDragonSkin", parameters: parameters);
    }

    //
    // Local functions
    //

    private void OnSceneChange(int index)
    {
        // Only a load of scene 2 counts as a game start.
        if (index != 2)
        {
            return;
        }

        LogGameStartedEvent(Drakesio.Game.Mode);
    }

    private void ActivateFB()
    {
        // When the SDK is already initialized the settings are applied at once; otherwise the same
        // two calls run in FB.Init's completion callback.
        if (FB.IsInitialized)
        {
            FB.Mobile.SetAutoLogAppEventsEnabled(true);
            FB.ActivateApp();
        }
        else
        {
            FB.Init(() =>
            {
                FB.Mobile.SetAutoLogAppEventsEnabled(true);
                FB.ActivateApp();
            });
        }
    }
}
