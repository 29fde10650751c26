/*
 * Android entry activity that sets up Xamarin.Forms and its plugins, then loads the shared App. It
 * also forwards permission results to the Essentials and Permissions plugins, and switches screen
 * orientation on messages sent by CCTVPage.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using FFImageLoading.Forms.Platform;
using FFImageLoading.Svg.Forms;
using Octane.Xamarin.Forms.VideoPlayer.Android;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Permissions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Welnolin.SmartCitySpace.Views;


namespace Welnolin.SmartCitySpace.Shared.Android
{
    public class MainBaseActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Forms flags must be set before Forms.Init, or they have no effect.
            Forms.SetFlags(XFExtentions.Flags);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CachedImageRenderer.Init(false);
            // Only refers to the SvgCachedImage type so its assembly stays referenced; the
            // variable is never used.
            var ignorevariable = typeof(SvgCachedImage);
            FormsVideoPlayer.Init();
            // The resolver reads the current activity at call time, relying on the CurrentActivity
            // setup above.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            RegisterForOrientationChangeRequest();
            // Runs last, so every renderer and plugin is ready before the shared App starts.
            LoadApplication(new App());
        }

        /// <summary>
        /// Each plugin sees the result before the base activity handles it.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void RegisterForOrientationChangeRequest()
        {
            // An orientation stays in force until the other message arrives.
            MessagingCenter.Subscribe<CCTVPage>(this, "AllowLandscape", sender =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
            });

            MessagingCenter.Subscribe<CCTVPage>(this, "PreventLandscape", sender =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            });
        }
    }
}
