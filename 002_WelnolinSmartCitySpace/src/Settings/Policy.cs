/*
 * Holds process-wide static switches with their defaults, such as demo-mode and delay flags and a
 * day threshold for meters. SettingsManager loads and saves ShowLocalizationConstIfTextUnexists
 * with the user settings.
 */
namespace Welnolin.SmartCitySpace.Settings {
	public static class Policy {
		public static bool ShowLocalizationConstIfTextUnexists { get; set; } = false;
		public static bool IsDemoModeOffline { get; set; } = false;
		public static bool IsDemoModeOfflineRandomDelayApplied { get; set; } = true;
		public static int RandomDelayMaxMs { get; set; } = 1000;
		public static bool ThrowNoAuthException { get; set; } = false;

	}
	
	public static class DataPolicy {
		public static int Meters_MinimumDaysUntillNextMaintenanceForWarning { get; set; } = 30;

	}


}
