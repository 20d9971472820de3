/*
 * Adapts the Appodeal SDK to AdsManager.IAds. Initialize configures the SDK, starts it and
 * registers this object for its callbacks. The Has and Show methods then check and display ads by
 * integer mask. Initialize must run before any other call, because the SDK is started only there.
 * Most callbacks only log. When a rewarded video finishes, the callback caches the next one and
 * raises RewardedComplete. EnableNonSkipVideo changes the mask that the interstitial calls use.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AppodealNetwork : IBannerAdListener, IInterstitialAdListener, INonSkippableVideoAdListener, IPermissionGrantedListener, IRewardedVideoAdListener, ISkippableVideoAdListener, AdsManager.IAds
{
    /// <summary>
    /// Raised with a null sender after each finished rewarded video. It is the only outward notice
    /// of a reward that this class gives.
    /// </summary>
    public event EventHandler RewardedComplete;

    private string appKey = "YOUR_APPODEAL_APP_KEY";

    /// <summary>
    /// HasInterstitial and ShowInterstitial both use this mask, so they always look at the same
    /// ads. Only EnableNonSkipVideo changes it.
    /// </summary>
    private int interstitialMask = Appodeal.INTERSTITIAL;

    public void Initialize()
    {
        // Logging and test mode are switched on together, and only in debug builds.
        if (BuildConfig.ADS_DEBUG)
        {
            Appodeal.setLogging(true);
            Appodeal.setTesting(true);
        }

        Appodeal.confirm(2);
        Appodeal.disableLocationPermissionCheck();
        Appodeal.setSmartBanners(false);
        Appodeal.setBannerAnimation(false);
        Appodeal.setBannerBackground(false);
        // Auto-caching is turned off for rewarded videos. That is why RequestRewardedVideo and
        // onRewardedVideoFinished cache them by hand.
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, false);

        // The mask passed to initialize depends on whether banners are disabled. ShowBanner and
        // HideBanner check the same flag, so they do nothing while it is set.
        if (BuildConfig.BANNER_DISABLED)
        {
            Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        }
        else
        {
            Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        }

        // Callbacks are registered after initialize. Nothing here registers the non-skippable
        // video or permission callbacks.
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setSkippableVideoCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public bool HasInterstitial()
    {
        return Appodeal.isLoaded(interstitialMask);
    }

    public bool HasRewardedVideo()
    {
        // Auto-caching is off for this mask, so whether a rewarded video has loaded depends on the
        // explicit cache calls.
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void HideBanner()
    {
        if (!BuildConfig.BANNER_DISABLED)
        {
            Appodeal.hide(Appodeal.BANNER);
        }
    }

    public void ShowBanner()
    {
        if (!BuildConfig.BANNER_DISABLED)
        {
            Appodeal.show(Appodeal.BANNER);
        }
    }

    public void RequestBanner()
    {
    }

    public void RequestInterstitial()
    {
    }

    public void RequestRewardedVideo()
    {
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }

    public void ShowInterstitial()
    {
        Appodeal.show(interstitialMask);
    }

    public void ShowRewardedVideo()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void Utilize()
    {
        
    }


    #region Events
    public void onBannerLoaded()
    {
        Logger.vAds("Banner loaded");
    }

    public void onBannerFailedToLoad()
    {
        Logger.vAds("Banner failed");
    }

    public void onBannerShown()
    {
        Logger.vAds("Banner opened");
    }

    public void onBannerClicked()
    {
        Logger.vAds("banner clicked");
    }

    public void onInterstitialLoaded()
    {
        Logger.vAds("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        Logger.vAds("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        Logger.vAds("Interstitial opened");
    }

    public void onInterstitialClicked()
    {
        Logger.vAds("Interstitial clicked");
    }

    public void onInterstitialClosed()
    {
        Logger.vAds("Interstitial closed");
    }

    public void onSkippableVideoLoaded()
    {
        Logger.vAds("Skippable Video loaded");
    }

    public void onSkippableVideoFailedToLoad()
    {
        Logger.vAds("Skippable Video failed");
    }

    public void onSkippableVideoShown()
    {
        Logger.vAds("Skippable Video opened");
    }

    public void onSkippableVideoClosed()
    {
        Logger.vAds("Skippable Video closed");
    }

    public void onSkippableVideoFinished()
    {
        Logger.vAds("Skippable Video finished");
    }

    public void onNonSkippableVideoLoaded()
    {
        Logger.vAds("NonSkippable Video loaded");
    }

    public void onNonSkippableVideoFailedToLoad()
    {
        Logger.vAds("NonSkippable Video failed");
    }

    public void onNonSkippableVideoShown()
    {
        // Besides logging, this is the only callback here that reports to analytics.
        AnalyticsManager.NonSkipVideoShow();
        Logger.vAds("NonSkippable Video opened");
    }

    public void onNonSkippableVideoClosed()
    {
        Logger.vAds("NonSkippable Video closed");
    }

    public void onNonSkippableVideoFinished()
    {
        Logger.vAds("NonSkippable Video finished");
    }

    public void onRewardedVideoLoaded()
    {
        Logger.vAds("Rewarded Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Logger.vAds("Rewarded Video failed");
    }

    public void onRewardedVideoShown()
    {
        Logger.vAds("Rewarded Video opened");
    }

    public void onRewardedVideoClosed()
    {
        Logger.vAds("Rewarded Video closed");
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        Logger.vAds("Rewarded Video Reward: " + amount + " " + name);
        // The next video starts caching before subscribers run. With no handler attached the event
        // is null, so the call is skipped.
        RequestRewardedVideo();
        if (RewardedComplete != null)
        {
            RewardedComplete(null, EventArgs.Empty);
        }
    }

    public void writeExternalStorageResponse(int result)
    {
        // A result of 0 is logged as granted. Any other value is logged as refused.
        if (result == 0)
        {
            Logger.vAds("WRITE_EXTERNAL_STORAGE permission granted");
        }
        else
        {
            Logger.vAds("WRITE_EXTERNAL_STORAGE permission grant refused");
        }
    }

    public void accessCoarseLocationResponse(int result)
    {
        if (result == 0)
        {
            Logger.vAds("ACCESS_COARSE_LOCATION permission granted");
        }
        else
        {
            Logger.vAds("ACCESS_COARSE_LOCATION permission grant refused");
        }
    }

    #endregion

    #region NonSkip Perhaps do not enable

    public void EnableNonSkipVideo()
    {
        // From now on the interstitial calls also take rewarded videos, and nothing in this class
        // sets it back.
        interstitialMask = Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO;
    }

    #endregion
}
