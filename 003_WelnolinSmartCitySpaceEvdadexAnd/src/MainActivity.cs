using Android.App;
using Android.Content.PM;
using Android.OS;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Droid.Services;
using Welnolin.SmartCitySpace.Shared.Android;
using Welnolin.SmartCitySpace.Shared.Android.Renderers;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Evdadex.Android;

/// <summary>
/// The main screen, started by the splash; the shared base starts Forms and the app.
/// </summary>
[Activity(Label = "Городской портал", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
public class MainActivity : MainBaseActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        // Registered before the base creates the App, whose constructor reads the settings.
        DependencyService.Register<IAppSettings, EvdadexAppSettings>();
        DependencyService.Register<IEnvironment, Environment_Android>();
        DependencyService.Register<IAndroidMethods, AndroidMethods>();
        base.OnCreate(savedInstanceState);
    }
}
