/*
 * Reports whether Android is in light or dark mode by reading the night bits of the app's UI
 * configuration; the async method only wraps the synchronous result.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Plugin.CurrentActivity;
using Welnolin.SmartCitySpace.Applied;

namespace Welnolin.SmartCitySpace.Shared.Android.Renderers
{
    public class Environment_Android : IEnvironment
    {
        public Task<Theme> GetOperatingSystemThemeAsync()
        {
            return Task.FromResult(GetOperatingSystemTheme());
        }

        public Theme GetOperatingSystemTheme()
        {
            // SDK levels below 8 always get Light.
            if ((int)Build.VERSION.SdkInt >= 8)
            {
                // The mask keeps only the night bits, so other UiMode flags cannot change which
                // case matches.
                var modeMask = CrossCurrentActivity.Current.AppContext.Resources.Configuration.UiMode & UiMode.NightMask;
                switch (modeMask)
                {
                    case UiMode.NightNo:
                        return Theme.Light;
                    case UiMode.NightYes:
                        return Theme.Dark;
                    // Any other value, such as an undefined night mode, throws instead of falling
                    // back to Light.
                    default:
                        throw new System.NotSupportedException($"UiMode {modeMask} not supported");
                }
            }
            else
            {
                return Theme.Light;
            }
        }
    }
}
