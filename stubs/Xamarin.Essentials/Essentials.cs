// Stand-in for Xamarin.Essentials (the served netstandard build throws for every platform call):
// the members the app calls, played by the stand-in phone. Device settings come from environment
// variables: DEVICE_DATA (data folder; default "device-data" in the temp folder), DEVICE_NETWORK
// (on|off), DEVICE_APP_NAME / DEVICE_APP_PACKAGE / DEVICE_APP_VERSION / DEVICE_APP_BUILD (what the
// installed app's manifest says). Other apps (browser, dialer, mail, share) print
// "opened: <uri>" on the console.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    static class Phone
    {
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DEVICE_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "device-data") : folder;
            }
        }

        public static void Open(string uri) => Console.WriteLine("opened: " + uri);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) { NetworkAccess = access; }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
            => string.Equals(Environment.GetEnvironmentVariable("DEVICE_NETWORK"), "off", StringComparison.OrdinalIgnoreCase)
                ? NetworkAccess.None : NetworkAccess.Internet;

        /// <summary>
        /// This is never raised in this stub, since DEVICE_NETWORK is only read on demand;
        /// Xamarin.Essentials raises it when the device's connection changes.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Each value is kept as a plain-text file named by the escaped key, whereas
        /// Xamarin.Essentials encrypts values with the platform keystore or keychain.
        /// </summary>
        static string FileOf(string key) => Path.Combine(Phone.DataFolder, "securestorage", Uri.EscapeDataString(key));

        public static Task<string> GetAsync(string key)
            => Task.FromResult(File.Exists(FileOf(key)) ? File.ReadAllText(FileOf(key)) : null);

        public static Task SetAsync(string key, string value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileOf(key)));
            File.WriteAllText(FileOf(key), value ?? throw new ArgumentNullException(nameof(value)));
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            if (!File.Exists(FileOf(key))) return false;
            File.Delete(FileOf(key));
            return true;
        }
    }

    public static class AppInfo
    {
        static readonly AssemblyName entry = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        static string Setting(string name, string otherwise)
            => Environment.GetEnvironmentVariable(name) is string value && value != "" ? value : otherwise;

        public static string Name => Setting("DEVICE_APP_NAME", entry.Name);
        public static string PackageName => Setting("DEVICE_APP_PACKAGE", entry.Name);
        public static string VersionString => Setting("DEVICE_APP_VERSION", entry.Version.ToString(3));
        public static string BuildString => Setting("DEVICE_APP_BUILD", entry.Version.Revision.ToString());
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Phone.Open(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());

        /// <summary>
        /// This always reports success, unlike Xamarin.Essentials, which returns false when no
        /// installed app can handle the URI.
        /// </summary>
        public static Task<bool> TryOpenAsync(string uri)
        {
            Phone.Open(uri);
            return Task.FromResult(true);
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Launcher.OpenAsync(uri);
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            Phone.Open("tel:" + number);
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Phone.Open("mailto:" + string.Join(",", message.To ?? new List<string>())
                + "?subject=" + Uri.EscapeDataString(message.Subject ?? "") + "&body=" + Uri.EscapeDataString(message.Body ?? ""));
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Subject { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Phone.Open("share:" + string.Join(" ", new[] { request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s))));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// This only writes a debug line, whereas the real Flashlight switches the camera torch on and
    /// off.
    /// </summary>
    public static class Flashlight
    {
        public static Task TurnOnAsync()
        {
            Debug.WriteLine("flashlight: on");
            return Task.CompletedTask;
        }

        public static Task TurnOffAsync()
        {
            Debug.WriteLine("flashlight: off");
            return Task.CompletedTask;
        }
    }

    public static class Vibration
    {
        public static void Vibrate() => Debug.WriteLine("vibration");
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) { this.name = name; }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => name;
    }

    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { FileTypes = fileTypes; }

        public IDictionary<DevicePlatform, IEnumerable<string>> FileTypes { get; }
    }

    public class PickOptions
    {
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; }
    }

    /// <summary>Picks the first file (by name) of the "gallery" folder in the data folder; none = cancelled.</summary>
    public static class FilePicker
    {
        /// <summary>
        /// The options, including any file types, are ignored, whereas Xamarin.Essentials shows the
        /// system picker filtered to those types.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var gallery = Path.Combine(Phone.DataFolder, "gallery");
            var file = Directory.Exists(gallery) ? Directory.GetFiles(gallery).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
            return Task.FromResult(file == null ? null : new FileResult(file));
        }
    }
}
