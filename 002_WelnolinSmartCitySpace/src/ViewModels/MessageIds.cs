namespace Welnolin.SmartCitySpace.ViewModels
{
    /// <summary>
    /// MessagingCenter message names; the values are the literals the subscribers use.
    /// </summary>
    public static class MessageIds
    {
        public const string PIN_OK = "PIN_OK";
        public const string PIN_WRONG = "PIN_WRONG";
        public const string LOGOUT = "LOGOUT";
        public const string FINGERPRINT_OK = "FINGERPRINT_OK";
        public const string PIN_ENTER_OK = "PIN_ENTER_OK";
        public const string NOTIFICATION_REFRESH = "NOTIFICATION_REFRESH";
    }
}
