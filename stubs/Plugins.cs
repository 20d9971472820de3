// Stand-ins for the plug-ins: the Appodeal ads SDK (ads are recorded and "shown" by printing and
// calling the listeners back), 2D Toolkit's tk2dSprite (a blank sprite with a scale) and
// FMNativeUtils' share sheet and mail (printed).
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener { }
    public interface INonSkippableVideoAdListener { }
    public interface IPermissionGrantedListener { }
    public interface ISkippableVideoAdListener { }

    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1, BANNER = 4, REWARDED_VIDEO = 128;
        private static int initialized, cached, manualCache;
        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedListener;

        public static void setLogging(bool logging) { }
        public static void setTesting(bool testing) { }
        public static void confirm(int adTypes) { }
        public static void disableLocationPermissionCheck() { }
        public static void setSmartBanners(bool value) { }
        public static void setBannerAnimation(bool value) { }
        public static void setBannerBackground(bool value) { }
        /// <summary>
        /// This stub records which types have caching turned off and never loads anything.
        /// </summary>
        public static void setAutoCache(int adTypes, bool autoCache) { manualCache = autoCache ? manualCache & ~adTypes : manualCache | adTypes; }

        public static void initialize(string appKey, int adTypes)
        {
            initialized |= adTypes;
            Console.WriteLine("ad: initialized " + adTypes);
        }

        public static void setBannerCallbacks(IBannerAdListener listener) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }

        /// <summary>
        /// Caching takes effect at once, so an initialized type counts as loaded straight away,
        /// while the real SDK loads the ad over the network first.
        /// </summary>
        public static void cache(int adTypes) { cached |= adTypes & initialized; }

        /// <summary>True for an initialized type that caches itself, or one cached by hand.</summary>
        public static bool isLoaded(int adTypes) { return (adTypes & initialized & (~manualCache | cached)) == adTypes; }

        /// <summary>
        /// The listeners are called back in order inside show, before it returns true, and never
        /// later as an ad plays.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            cached &= ~adTypes;
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                Console.WriteLine("ad: rewarded video");
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoFinished(1, "reward");
                rewardedListener?.onRewardedVideoClosed();
            }
            else
            {
                Console.WriteLine("ad: interstitial");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            return true;
        }

        public static void hide(int adTypes) { }
    }
}

public class tk2dSpriteDefinition
{
    /// <summary>A blank placeholder one unit square.</summary>
    public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
}

public class tk2dSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition(); } }
}

public class FMNativeUtils
{
    public static FMNativeUtils Instance { get; } = new FMNativeUtils();

    public void OpenShareDialog(string text, string subject) { Console.WriteLine("share: " + text + " " + subject); }

    public void SendEmail(string subject, string body, string to) { Console.WriteLine("mail to " + to + ": " + subject + " " + body); }
}
