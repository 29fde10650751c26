/*
 * Xamarin.Forms and Essentials helpers. `ImageSource` maps a slash- or backslash-separated path to
 * an embedded resource under the `Welnolin.SmartCitySpace` prefix, and memoizes the result per
 * path in a static dictionary. Dialing and email composing wrap Xamarin.Essentials calls and pass
 * failures to `App.RegisterException` instead of throwing.
 */
using Welnolin.SmartCitySpace.Applied;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms.PlatformConfiguration;
using Welnolin.SmartCitySpace.Localization;
using Xamarin.Forms.Internals;
using System.Linq;

using Xamarin.Essentials;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Services;
using Xamarin.Forms.Shapes;
using Octane.Xamarin.Forms.VideoPlayer;
using Welnolin.SmartCitySpace.WebWork;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace
{
    public static class XFExtentions
    {

        /// <summary>
        /// Static and never cleared, so each cached source lives for the whole process.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _imageSourceCache = new Dictionary<string, ImageSource>();

        public static ImageSource ImageSource(string path, bool cached = true)
        {
            if (cached)
            {
                // Keyed by the raw path, so "Img/a.png" and "Img\a.png" get separate entries for
                // the same resource.
                if (_imageSourceCache.TryGetValue(path, out var result))
                {
                    return result;
                }
                // The path becomes an embedded resource name: both separator kinds turn into dots
                // and doubled dots are collapsed. For example "Img/logo.png" becomes
                // "Welnolin.SmartCitySpace.Img.logo.png".
                result = Xamarin.Forms.ImageSource.FromResource("Welnolin.SmartCitySpace." + string.Join(".", path.Replace(@"\", "/").Split('/')).Replace("..", "."));
                _imageSourceCache[path] = result;
                return result;
            }
            // Builds a fresh source and leaves the cache untouched.
            return Xamarin.Forms.ImageSource.FromResource("Welnolin.SmartCitySpace." + string.Join(".", path.Replace(@"\", "/").Split('/')).Replace("..", "."));
        }

        public static readonly string[] Flags = new string[] {
            "CarouselView_Experimental", "IndicatorView_Experimental"
        };

        public static void DialNumberFromButtonCommandParameter(this Button button)
        {
            if (button == null) return;

            // A non-string `CommandParameter` becomes null through `as`, and nothing is dialed.
            DialNumberFromCommandParameter(button.CommandParameter as string);
        }

        public static void DialNumberFromCommandParameter(this object commandParam)
        {
            if (commandParam == null) return;

            if (!(commandParam is string phoneNumber)) return;

            try
            {
                PhoneDialer.Open(phoneNumber);
            }
            catch (ArgumentNullException ex)
            {
                App.RegisterException(ex);
            }
            catch (FeatureNotSupportedException ex)
            {
                App.RegisterException(ex);
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
        }

        public static async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                };
                // Opens the platform mail composer with the message filled in. Failures are
                // recorded rather than rethrown.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException ex)
            {
                App.RegisterException(ex);
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
        }
    }
}
