// Stand-in for the OneSignal Xamarin SDK (Com.OneSignal, Com.OneSignal.Abstractions; not served here).
// There is no push service here: every call is a debug log line.
using System.Collections.Generic;
using System.Diagnostics;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new OneSignalImplementation();
    }

    class OneSignalImplementation : IOneSignal
    {
        /// <summary>
        /// Both levels are ignored here, unlike the SDK, which applies them to its logging.
        /// </summary>
        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel) { }

        public XamarinBuilder StartInit(string appID) => new XamarinBuilder(appID);

        public void RegisterForPushNotifications() => Debug.WriteLine("onesignal: registered for push");

        public void SetExternalUserId(string externalId) => Debug.WriteLine("onesignal: external user id " + externalId);

        public void SetSubscription(bool enable) => Debug.WriteLine("onesignal: subscription " + (enable ? "on" : "off"));
    }
}

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public interface IOneSignal
    {
        void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel);
        XamarinBuilder StartInit(string appID);
        void RegisterForPushNotifications();
        void SetExternalUserId(string externalId);
        void SetSubscription(bool enable);
    }

    public class XamarinBuilder
    {
        readonly string appID;

        public XamarinBuilder(string appID) { this.appID = appID; }

        public XamarinBuilder Settings(Dictionary<string, bool> settings) => this;

        public XamarinBuilder InFocusDisplaying(OSInFocusDisplayOption display) => this;

        public void EndInit() => Debug.WriteLine("onesignal: init " + appID);
    }
}
