// Stand-in for the Android-only parts of plug-ins that 004 MainBaseActivity calls: Plugin.CurrentActivity,
// and the Android calls of Plugin.Permissions (PermissionsImplementation) and Xamarin.Essentials
// (Platform). Their cross-platform parts are separate stand-in assemblies (stubs/Plugin.Permissions,
// stubs/Xamarin.Essentials); the phone grants permissions at once, so the results are not needed.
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
