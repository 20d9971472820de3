/*
 * Keeps a few app settings in static fields backed by CustomPlayerPrefs. Each cached field starts
 * at -1, meaning "not loaded yet". The first read of its property loads the stored value, or a
 * default, and later reads return the cached copy. Setters update the cache and write to storage
 * only when the value actually changes. The ads-disabled flag also tells AdsManager to turn ads
 * off when it is set.
 */
namespace Assets.Scripts.Utils
{

    public static class GeneralSettings
    {
        private const string AppLaunchIndexName = "appLaunchIndex";
        private const string ColorThemeIndexName = "colorThemeIndex";
        private const string AiGiveUpName = "aiGiveUp";

        private const string AdsKey = "adsKey";

        public static bool SlowDevice = true;

        /// <summary>
        /// The boolean settings are cached as ints so that -1 can act as "not loaded", 1 as true
        /// and 0 as false.
        /// </summary>
        private static int colorThemeIndex = -1;
        private static int appLaunchIndex = -1;
        private static int aiGiveUpEnabled = -1;
        private static int adsDisabled = -1;

        public static int AppLaunchIndex
        {
            get
            {
                // For example, on a first launch with nothing stored, the first get reads 0,
                // caches it, and every later get returns it without touching storage.
                if (appLaunchIndex == -1)
                {
                    appLaunchIndex = CustomPlayerPrefs.GetInt(AppLaunchIndexName, 0);
                }

                return appLaunchIndex;
            }
            set
            {
                // Writing an unchanged value skips the storage write.
                if (appLaunchIndex != value)
                {
                    appLaunchIndex = value;
                    CustomPlayerPrefs.SetInt(AppLaunchIndexName, appLaunchIndex);
                }
            }

        }


        /// <summary>
        /// Reads and writes storage on every access, with no cache; AiGiveUpEnabled wraps it with
        /// the cached field.
        /// </summary>
        private static bool AiGiveUp
        {
            get { return CustomPlayerPrefs.GetBool(AiGiveUpName, false); }
            set { CustomPlayerPrefs.SetBool(AiGiveUpName, value); }
        }

        public static bool AiGiveUpEnabled
        {
            get
            {
                if (aiGiveUpEnabled == -1)
                {
                    aiGiveUpEnabled = AiGiveUp == true ? 1 : 0;
                }

                return aiGiveUpEnabled == 1;
            }
            set
            {
                // Comparing through the getter loads the cache first, so an unloaded -1 is never
                // taken as a real value.
                if (value != AiGiveUpEnabled)
                {
                    aiGiveUpEnabled = value == true ? 1 : 0;
                    AiGiveUp = value;
                }
            }
        }

        public static bool AdsDisabled
        {
            get
            {
                if (adsDisabled == -1)
                {
                    adsDisabled = AdsDisabledPrefs == true ? 1 : 0;
                }

                return adsDisabled == 1;
            }
            set
            {
                // This acts only when the flag goes to true. Assigning false changes neither the
                // cache nor storage, and AdsManager is called only on that change.
                if (value != (adsDisabled == 1) && value)
                {
                    adsDisabled = value == true ? 1 : 0;
                    AdsDisabledPrefs = value;
                    AdsManager.Instance.DisableAds();
                }
            }
        }



        private static bool AdsDisabledPrefs
        {
            get { return CustomPlayerPrefs.GetBool(AdsKey, false); }
            // Unlike the other settings, this flag is saved with CustomPlayerPrefs' useBackup
            // option.
            set { CustomPlayerPrefs.SetBool(AdsKey, value, useBackup: true); }
        }

        public static int ColorThemeIndex
        {
            get
            {
                if (colorThemeIndex == -1)
                {
                    colorThemeIndex = CustomPlayerPrefs.GetInt(ColorThemeIndexName, 0);
                }

                return colorThemeIndex;
            }
            set
            {
                if (colorThemeIndex != value)
                {
                    colorThemeIndex = value;
                    CustomPlayerPrefs.SetInt(ColorThemeIndexName, colorThemeIndex);
                }
            }

        }

    }
}
