// Stand-in for the Tapdaq ads SDK: ads "load" on the next frame and showing one only logs it (no ad network here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public enum TDMBannerSize
    {
        TDMBannerStandard
    }

    public enum TDBannerPosition
    {
        Top
    }

    public class TDAdEvent
    {
        public readonly string adType;
        public readonly string tag;

        public TDAdEvent(string adType, string tag)
        {
            this.adType = adType;
            this.tag = tag;
        }

        public bool IsBannerEvent() => adType == AdManager.Banner;

        public bool IsRewardedVideoEvent() => adType == AdManager.RewardedVideo;
    }

    public class TDVideoReward
    {
        public TDVideoReward(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; }
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDVideoReward> RewardVideoValidated;

        static TDCallbacks()
        {
            Engine.Resetting += () =>
            {
                TapdaqConfigLoaded = null;
                AdAvailable = null;
                RewardVideoValidated = null;
            };
        }

        internal static void RaiseConfigLoaded() => TapdaqConfigLoaded?.Invoke();

        internal static void RaiseAdAvailable(TDAdEvent adEvent) => AdAvailable?.Invoke(adEvent);

        internal static void RaiseRewardVideoValidated(TDVideoReward reward) => RewardVideoValidated?.Invoke(reward);
    }

    public static class AdManager
    {
        internal const string Video = "video";
        internal const string RewardedVideo = "rewarded video";
        internal const string Banner = "banner";

        // Loaded ads as "kind:tag".
        static readonly HashSet<string> ready = new HashSet<string>();
        static bool bannerShown;

        static AdManager()
        {
            Engine.Resetting += () =>
            {
                ready.Clear();
                bannerShown = false;
            };
        }

        public static void Init()
        {
            Engine.Post(TDCallbacks.RaiseConfigLoaded);
        }

        public static void LoadVideo(string tag) => Load(Video, tag);

        public static void LoadRewardedVideo(string tag) => Load(RewardedVideo, tag);

        /// <summary>
        /// The size is ignored here; the SDK requests a banner of that size.
        /// </summary>
        public static void RequestBanner(TDMBannerSize size) => Load(Banner, null);

        public static bool IsVideoReady(string tag) => ready.Contains(Video + ":" + tag);

        public static bool IsRewardedVideoReady(string tag) => ready.Contains(RewardedVideo + ":" + tag);

        public static bool IsBannerReady() => ready.Contains(Banner + ":");

        public static void ShowVideo(string tag)
        {
            if (ready.Remove(Video + ":" + tag))
                Debug.Log($"[ads] showing video '{tag}'");
        }

        public static void ShowRewardVideo(string tag, string hashedUserId)
        {
            if (!ready.Remove(RewardedVideo + ":" + tag))
                return;

            Debug.Log($"[ads] showing rewarded video '{tag}'");
            Engine.Post(() => TDCallbacks.RaiseRewardVideoValidated(new TDVideoReward(tag)));
        }

        public static void ShowBanner(TDBannerPosition position)
        {
            if (!IsBannerReady())
                return;

            bannerShown = true;
            Debug.Log($"[ads] showing banner at {position}");
        }

        public static void HideBanner()
        {
            if (bannerShown)
                Debug.Log("[ads] hiding banner");

            bannerShown = false;
        }

        /// <summary>
        /// Only logs here; the SDK opens its mediation debugger screen.
        /// </summary>
        public static void LaunchMediationDebugger()
        {
            Debug.Log("[ads] showing mediation debugger");
        }

        public static void OnApplicationPause(bool paused)
        {
        }

        static void Load(string kind, string tag)
        {
            // The ad arrives on a later frame, as from the network.
            Engine.Post(() =>
            {
                ready.Add(kind + ":" + tag);
                TDCallbacks.RaiseAdAvailable(new TDAdEvent(kind, tag));
            });
        }
    }
}
