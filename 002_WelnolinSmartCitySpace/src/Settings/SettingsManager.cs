/*
 * Moves user preferences between the persisted application properties and memory. LoadSettings
 * reads each key with a fallback into a fresh UserSettings, and also sets the global Policy flag
 * and Text.Locale. SaveSettings writes the same keys back. The UserSettings property loads lazily
 * on first read, so no explicit load call is required.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Settings {
	public static class SettingsManager {
		static UserSettings userSettings;
		/// <summary>
		/// Replaces the cached UserSettings object, so any reference a caller held earlier stops
		/// reflecting later changes. Defaults apply for missing keys: Russian locale, PIN off, push
		/// on, empty organization, zero count, and the Auto theme.
		/// </summary>
		public static void LoadSettings() {
			Policy.ShowLocalizationConstIfTextUnexists = ApplicationProperty.GetValueOrDefault("ShowLocalizationConstIfTextUnexists", false);
			Text.Locale = ApplicationProperty.GetValueOrDefaultEnum("AppLanguage", Lan.RU);
			userSettings = new UserSettings();
			userSettings.PinCodeActive = ApplicationProperty.GetValueOrDefault("PinCodeEnabled", false);
			userSettings.PushNotificationsActive = ApplicationProperty.GetValueOrDefault("AppCenterPushEnabled", true);
			userSettings.UserPinCode = ApplicationProperty.GetValueOrDefault<string>("UserPinCode");
			userSettings.OrganizationCode = ApplicationProperty.GetValueOrDefault("OrganizationCode", string.Empty);
			userSettings.OrganizationName = ApplicationProperty.GetValueOrDefault("OrganizationName", string.Empty);
			userSettings.LastNotificationsCount = ApplicationProperty.GetValueOrDefault("LastNotificationsCount", 0);
			// The theme is stored as its enum name string, such as "Auto", not as the enum value.
			userSettings.Theme = ApplicationProperty.GetValueOrDefault("Theme", Theme.Auto.ToString());
		}

		/// <summary>
		/// Reads values through the UserSettings property, so saving before any load first loads
		/// the stored values and writes them straight back.
		/// </summary>
		public static async Task SaveSettings(bool forceSaving=false) {
			await ApplicationProperty.SaveAsync("ShowLocalizationConstIfTextUnexists", Policy.ShowLocalizationConstIfTextUnexists, false);
			await ApplicationProperty.SaveAsync("AppLanguage", Text.Locale.ToString(), false);
			await ApplicationProperty.SaveAsync("PinCodeEnabled", UserSettings.PinCodeActive, false);
			await ApplicationProperty.SaveAsync("AppCenterPushEnabled", UserSettings.PushNotificationsActive, false);
			await ApplicationProperty.SaveAsync("UserPinCode", UserSettings.UserPinCode);
			await ApplicationProperty.SaveAsync("OrganizationCode", UserSettings.OrganizationCode);
			await ApplicationProperty.SaveAsync("OrganizationName", UserSettings.OrganizationName);
			await ApplicationProperty.SaveAsync("LastNotificationsCount", UserSettings.LastNotificationsCount);
			await ApplicationProperty.SaveAsync("Theme", UserSettings.Theme, false);

			// Only when forceSaving is true are the Xamarin.Forms application properties flushed
			// to storage right away.
			if (forceSaving) {
				await Application.Current.SavePropertiesAsync();
			}
		}
		/// <summary>
		/// Lazy accessor: the first read calls LoadSettings, and later reads return the same object
		/// until LoadSettings runs again.
		/// </summary>
		public static UserSettings UserSettings {
			get {
				if (userSettings == null) LoadSettings();
				return userSettings;
			}
		}
	}

	public class UserSettings {
		public bool PushNotificationsActive { get; set; }
		public bool PinCodeActive { get; set; }

		public string UserPinCode { get; set; }
		public string OrganizationCode { get; set; }
		public string OrganizationName { get; set; }

		public int LastNotificationsCount { get; set; }

		public string Theme { get; set; }
	}
}
