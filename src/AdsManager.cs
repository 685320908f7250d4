/*
 * Wraps the Tapdaq AdManager for banner, interstitial and rewarded ads, and gates banners and
 * interstitials on a persisted NoAds flag. Start initializes the SDK. Once its configuration
 * loads, a top banner is requested and shown as soon as it is available, and the "default"
 * interstitial is loaded. Rewarded ads are loaded, checked and shown per RewardedSegment through
 * its tag string. Tapdaq's availability and validation callbacks are mapped back from that tag to
 * a segment and raised again as events. Entering scene 1 shows either a scheduled Continue
 * rewarded ad or, by chance, an interstitial, and buying "NoAds" sets the flag and hides the
 * banner.
 */
using System;
using Tapdaq;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public delegate void RewardedAdCallback();

    public enum RewardedSegment
    {
        Continue,
        StartBigger
    }

    public event System.Action InterstitialShowed;

    public event System.Action<RewardedSegment> RewardedAdLoaded;
    public event System.Action<RewardedSegment> RewardedAdWatched;
    public event System.Action NoAdsPurchased;

    /// <summary>
    /// Holds the callback of the most recently shown rewarded ad until a later successful show
    /// replaces it.
    /// </summary>
    private RewardedAdCallback rewardedCallback;

    public bool NoAds
    {
        // Stored through LocalData as an int, so a missing key reads as false.
        get => Drakesio.Local.GetBool("NoAds");
        set
        {
            Drakesio.Local.SetBool("NoAds", value);

            // Only turning the flag on has side effects; setting it to false just persists the
            // value.
            if (value)
            {
                HideBanner();
                NoAdsPurchased?.Invoke();
            }
        }
    }

    public bool RewardedAdScheduled { get; set; }
    public bool AdsChecked { get; set; }

    //
    // MonoBehaviour functions
    //

    private void OnEnable()
    {
        Drakesio.Scenes.Change += OnSceneChange;
        TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
        TDCallbacks.AdAvailable += OnAdAvailable;
        TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;

        // Purchases are watched only while NoAds is off, since the NoAds product is the only
        // purchase this class handles.
        if (!NoAds)
        {
            Drakesio.IAP.ProductPurchased += OnPurchase;
        }
    }

    private void OnDisable()
    {
        Drakesio.Scenes.Change -= OnSceneChange;
        TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
        TDCallbacks.AdAvailable -= OnAdAvailable;
        TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;

        if (!NoAds)
        {
            Drakesio.IAP.ProductPurchased -= OnPurchase;
        }
    }

    private void Start()
    {
        AdManager.Init();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        AdManager.OnApplicationPause(pauseStatus);
    }

    //
    // Ads
    //

    public void LoadRewardedAd(RewardedSegment segment)
    {
        // Each enum overload converts the segment with GetTag, so the tag string is the only
        // identifier passed to Tapdaq for rewarded placements.
        LoadRewardedAd(segment.GetTag());
    }

    private void LoadRewardedAd(string tag)
    {
        AdManager.LoadRewardedVideo(tag);
    }

    public bool IsRewardedAdLoaded(RewardedSegment segment)
    {
        return IsRewardedAdLoaded(segment.GetTag());
    }

    private bool IsRewardedAdLoaded(string tag)
    {
        return AdManager.IsRewardedVideoReady(tag);
    }

    public void ShowRewardedAd(RewardedSegment segment, RewardedAdCallback callback)
    {
        ShowRewardedAd(segment.GetTag(), callback);
    }

    private void ShowRewardedAd(string tag, RewardedAdCallback callback)
    {
        // If the ad is not ready nothing happens: the callback is neither stored nor called.
        if (AdManager.IsRewardedVideoReady(tag))
        {
            rewardedCallback = callback;
            AdManager.ShowRewardVideo(tag, null);
        }
    }

    private void LoadInterstitial()
    {
        if (NoAds)
        {
            return;
        }

        AdManager.LoadVideo("default");
    }

    private void ShowInterstitial()
    {
        if (NoAds)
        {
            return;
        }

        // Random.value lies in [0, 1], so InterstitialChance acts as a probability: with 0.3,
        // about 30% of eligible calls go on to show, 1 never skips and 0 almost always does.
        if (UnityEngine.Random.value > Drakesio.Remote.InterstitialChance)
        {
            return;
        }

        if (AdManager.IsVideoReady("default"))
        {
            AdManager.ShowVideo("default");
            // Raised only when the ad was ready and shown, not merely when the chance roll passed.
            InterstitialShowed?.Invoke();
        }
    }

    private void LoadBanner()
    {
        if (NoAds)
        {
            return;
        }

        AdManager.RequestBanner(TDMBannerSize.TDMBannerStandard);
    }

    private void ShowBanner()
    {
        if (NoAds)
        {
            return;
        }

        if (AdManager.IsBannerReady())
        {
            AdManager.ShowBanner(TDBannerPosition.Top);
        }
    }

    private void HideBanner()
    {
        AdManager.HideBanner();
    }

    public void ShowDebugger()
    {
        AdManager.LaunchMediationDebugger();
    }

    public void PurchaseNoAds()
    {
        Drakesio.IAP.Purchase("NoAds");
    }

    //
    // Events
    //

    private void OnTapdaqConfigLoaded()
    {
        LoadBanner();
        LoadInterstitial();
    }

    private void OnAdAvailable(TDAdEvent adEvent)
    {
        // A banner becomes visible as soon as it is available; ShowBanner re-checks NoAds and
        // readiness.
        if (adEvent.IsBannerEvent())
        {
            ShowBanner();
            return;
        }

        // Availability of any other ad type, including the interstitial, is ignored here, and
        // ShowInterstitial checks readiness when it runs.
        if (adEvent.IsRewardedVideoEvent())
        {
            // Tags are compared with GetTag results, so a tag that matches neither segment raises
            // nothing.
            if (adEvent.tag == RewardedSegment.Continue.GetTag())
            {
                RewardedAdLoaded?.Invoke(RewardedSegment.Continue);
                return;
            }

            if (adEvent.tag == RewardedSegment.StartBigger.GetTag())
            {
                RewardedAdLoaded?.Invoke(RewardedSegment.StartBigger);
            }
        }
    }

    private void OnRewardVideoValidated(TDVideoReward videoReward)
    {
        // The stored callback runs first, for every validated reward whatever its tag, and the
        // segment event follows.
        rewardedCallback?.Invoke();

        if (videoReward.Tag == RewardedSegment.Continue.GetTag())
        {
            RewardedAdWatched(RewardedSegment.Continue);
            return;
        }

        if (videoReward.Tag == RewardedSegment.StartBigger.GetTag())
        {
            RewardedAdWatched(RewardedSegment.StartBigger);
        }
    }

    private void OnSceneChange(int current, int target)
    {
        // Acts only on changes into scene 1; a current index of -1 is skipped.
        if (current == -1 || target != 1)
        {
            return;
        }

        // A scheduled rewarded ad takes the place of the interstitial for this change. The flag is
        // cleared before readiness is checked, so it is used up even if no ad shows. When the ad
        // does show, its null callback replaces any stored one.
        if (RewardedAdScheduled)
        {
            RewardedAdScheduled = false;
            ShowRewardedAd(RewardedSegment.Continue, null);
            return;
        }

        ShowInterstitial();
    }

    private void OnPurchase(string productId)
    {
        if (productId != "NoAds")
        {
            return;
        }

        NoAds = true;
        // Once the product is owned no later purchase matters here, so the handler removes itself.
        Drakesio.IAP.ProductPurchased -= OnPurchase;
    }
}

public static class RewardSegmentsExtensions
{
    /// <summary>
    /// Maps each segment to the tag used to load, check and show rewarded ads and to match their
    /// callbacks; values outside the enum give "invalid".
    /// </summary>
    public static string GetTag(this AdsManager.RewardedSegment segment)
    {
        switch (segment)
        {
            case AdsManager.RewardedSegment.Continue:
                return "continue";
            case AdsManager.RewardedSegment.StartBigger:
                return "start-bigger";

            default:
                return "invalid";
        }
    }
}
