using Assets.Scripts.Utils;

public class AdsManager
{
    public interface IAds
    {
        void Initialize();
        bool HasInterstitial();
        void ShowInterstitial();
        void HideBanner();
    }

    private static AdsManager instance;

    public static AdsManager Instance
    {
        get { return instance ?? (instance = new AdsManager()); }
    }

    private IAds ads;

    /// <summary>
    /// An interstitial is due when the next game scene has loaded
    /// </summary>
    public bool ShowFsOnStart { get; set; }

    private AdsManager()
    {
        if (!BuildConfig.HIDE_ADS && !GeneralSettings.AdsDisabled)
        {
            ads = new AppodealNetwork();
            ads.Initialize();
        }
    }

    public bool HasInterstitial()
    {
        return ads != null && ads.HasInterstitial();
    }

    public void ShowInterstitial()
    {
        if (ads != null)
        {
            AnalyticsManager.FsShow();
            ads.ShowInterstitial();
        }
    }

    public void DisableAds()
    {
        if (ads != null)
        {
            ads.HideBanner();
            ads = null;
        }
    }
}
