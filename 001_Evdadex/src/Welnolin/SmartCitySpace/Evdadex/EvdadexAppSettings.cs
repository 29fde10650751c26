/*
 * Builds the app's settings object on the first call and caches it, so every later GetAppSettings
 * call returns that same instance. Service addresses are read from environment variables and fall
 * back to built-in defaults when unset. The organization name, resource dictionaries and assembly
 * names are computed during that first call; the remaining values are fixed.
 */
namespace Welnolin.SmartCitySpace.Evdadex
{
    public class EvdadexAppSettings : Welnolin.SmartCitySpace.Applied.IAppSettings
    {
        private Settings.AppSettings appSettings;

        public Settings.AppSettings GetAppSettings()
        {
            // Runs only once, so environment variables changed after the first call are never read
            // again.
            if (appSettings == null)
            {
                appSettings = new Settings.AppSettings();
                appSettings.AppName = "Welnolin.lk.app.xf1";
                // The ?? fallback applies only when the variable is missing (null); a variable set
                // to an empty value is kept as is.
                appSettings.LK_webaddress = System.Environment.GetEnvironmentVariable("WELNOLIN_LK_WEBADDRESS") ?? "https://lk.housingportal.example";
                appSettings.REST_webaddress = System.Environment.GetEnvironmentVariable("WELNOLIN_REST_WEBADDRESS") ?? "https://rest.lk.housingportal.example";
                appSettings.FILEREST_webaddress = System.Environment.GetEnvironmentVariable("WELNOLIN_FILEREST_WEBADDRESS") ?? "https://filerest.lk.housingportal.example";
                appSettings.HCS_tag = "evdadex";
                appSettings.OrganizationNameAlias = ("evdadex");
                appSettings.DemoAvailable = (false);
                appSettings.OrganizationName = Localization.Text.Get(Localization.TT.MT_ORGNAME);
                // Uses this class's own assembly, so resources and names come from the assembly
                // that contains EvdadexAppSettings.
                appSettings.ResourceDictionaries = General.LoadResourceDictionaries(this.GetType().Assembly);
                appSettings.AppCenterAnalyticsToken = "android=<APPCENTER_ANDROID_SECRET>;"
                    + "ios=<APPCENTER_IOS_SECRET>";
                appSettings.AssemblyFullName = GetType().Assembly.FullName;
                appSettings.AssemblyName = GetType().Assembly.GetName().Name;
                // Hands the app the token table defined in CustomLocalization.
                appSettings.CustomLocalization = new global::Evdadex.CustomLocalization();
                appSettings.GooglePlayUrl =
                   @"https://play.google.com/store/apps/details?id=com.welnolin.smartcityspace.evdadex";
                appSettings.AppStoreUrl = @"itms-apps://itunes.apple.com/app/id0000000000";
                appSettings.AppStoreShareUrl =
                   @"https://apps.apple.com/ru/app/housing-portal/id0000000000";

                appSettings.OneSignalAppID = "<ONESIGNAL_APP_ID>";
            }

            return appSettings;
        }
    }
}
