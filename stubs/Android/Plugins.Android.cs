// Stand-in for the Android-only parts of plug-ins that 004 MainBaseActivity calls: Plugin.CurrentActivity,
// and the Android init calls of FFImageLoading (CachedImageRenderer), Octane.Xamarin.Forms.VideoPlayer
// (FormsVideoPlayer), Plugin.Permissions (PermissionsImplementation) and Xamarin.Essentials (Platform).
// Their cross-platform parts are separate stand-in assemblies; nothing here needs to draw, so the init
// calls only log.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;

        /// <summary>The activity on top once Init has run (the real plug-in follows lifecycle callbacks).</summary>
        public Activity Activity
        {
            get => activity == null ? null : ActivityThread.Current ?? activity;
            set => activity = value;
        }

        public Context AppContext => ActivityThread.ApplicationContext;

        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) => global::Android.Util.Log.Info("FFImageLoading", "CachedImageRenderer.Init");
    }
}

namespace Octane.Xamarin.Forms.VideoPlayer.Android
{
    public static class FormsVideoPlayer
    {
        public static void Init() => global::Android.Util.Log.Info("Octane", "FormsVideoPlayer.Init");
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>The phone grants at once, so no request is left waiting for this result.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle) => global::Android.Util.Log.Info("Essentials", "Platform.Init");

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
