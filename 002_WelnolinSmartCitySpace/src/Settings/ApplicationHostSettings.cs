/*
 * Exposes static read-only views of the app settings. Organization alias and name come from the
 * user's saved settings instead when the build sets no organization alias.
 */
using Welnolin.SmartCitySpace.Applied;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Settings {
	public static class ApplicationHostSettings {
		/// <summary>
		/// Resolved once, when the class is first used, so an IAppSettings implementation must
		/// already be registered with DependencyService by then.
		/// </summary>
		private static AppSettings _AppSettings = DependencyService.Get<IAppSettings>().GetAppSettings();

		public static string LK_webaddress => _AppSettings.LK_webaddress;
		public static string REST_webaddress => _AppSettings.REST_webaddress;
		public static string FILEREST_webaddress => _AppSettings.FILEREST_webaddress;
		public static string OrganizationNameAlias {
			get {
				if (IsMultiOrganization) return SettingsManager.UserSettings.OrganizationCode;
				else return _AppSettings.OrganizationNameAlias;
			}
		}
		/// <summary>
		/// A null or empty configured alias makes the app multi-organization. OrganizationNameAlias
		/// and OrganizationName then read UserSettings.OrganizationCode and OrganizationName.
		/// </summary>
		public static bool IsMultiOrganization => string.IsNullOrEmpty(_AppSettings.OrganizationNameAlias);
		public static string OrganizationName {
			get {
				if (IsMultiOrganization) return SettingsManager.UserSettings.OrganizationName;
				else return _AppSettings.OrganizationName;
			}
		}

		public static bool DemoAvailable => _AppSettings.DemoAvailable;

	}


}
