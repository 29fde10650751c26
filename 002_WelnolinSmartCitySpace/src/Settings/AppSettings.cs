/*
 * Holds one app build's configuration: web addresses, organization identity, app names, store
 * links, analytics and push identifiers, and a theme-to-resource map. ApplicationHostSettings gets
 * an instance through the IAppSettings dependency service.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Settings {
	public class AppSettings {
		public string LK_webaddress { get; set; }
		public string REST_webaddress { get; set; }
		public string FILEREST_webaddress { get; set; }
		public string HCS_tag { get; set; }
		public string OrganizationNameAlias { get; set; }
		public string OrganizationName { get; set; }
		public string AppName { get; set; }
		public string AppCenterAnalyticsToken { get; set; }
		public bool DemoAvailable { get; set; }
		public string AssemblyName { get; set; }
		public string AssemblyFullName { get; set; }
		public ILocalization CustomLocalization { get; set; }
		/// <summary>
		/// Starts as an empty dictionary rather than null, so themes can be added to it without
		/// creating it first.
		/// </summary>
		public Dictionary<Theme, ResourceDictionary> ResourceDictionaries { get; set; } = new Dictionary<Theme, ResourceDictionary>();

		public string GooglePlayUrl { get; set; }
		public string AppStoreUrl { get; set; }
		public string AppStoreShareUrl { get; set; }
		public string OneSignalAppID { get; set; }
    }

}
