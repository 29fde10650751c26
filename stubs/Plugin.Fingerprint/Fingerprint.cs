// Stand-in for Plugin.Fingerprint (Plugin.Fingerprint, Plugin.Fingerprint.Abstractions; not served here).
// The stand-in phone's sensor is set by env DEVICE_FINGERPRINT: "none" (default) = no sensor,
// "ok" = present and every touch is recognised, "fail" = present and no touch is recognised.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new FingerprintImplementation();

        // Android hook; the stand-in has no activity to resolve.
        public static void SetCurrentActivityResolver<TActivity>(Func<TActivity> resolver) { }
    }

    class FingerprintImplementation : IFingerprint
    {
        static string Sensor => (Environment.GetEnvironmentVariable("DEVICE_FINGERPRINT") ?? "none").Trim().ToLowerInvariant();

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            => Task.FromResult(Sensor == "ok" || Sensor == "fail");

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            => Task.FromResult(new FingerprintAuthenticationResult { Authenticated = Sensor == "ok" });
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}
