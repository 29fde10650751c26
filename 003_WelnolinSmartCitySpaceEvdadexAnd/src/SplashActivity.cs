/*
 * Launcher activity that immediately starts MainActivity, forwarding any extras from the launching
 * intent; NoHistory keeps it off the back stack, so Back doesn't return here.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace Welnolin.SmartCitySpace.Evdadex.Android;

[Activity(Label = "Городской портал", MainLauncher = true, NoHistory = true, Icon = "@mipmap/icon", Theme = "@style/SplashTheme",ScreenOrientation =global::Android.Content.PM.ScreenOrientation.Portrait)]
public class SplashActivity : Activity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        var mainActivity = new Intent(this, typeof(MainActivity));
        if (Intent.Extras != null) {
            mainActivity.PutExtras(Intent.Extras);
        }
        StartActivity(mainActivity);
    }
}
