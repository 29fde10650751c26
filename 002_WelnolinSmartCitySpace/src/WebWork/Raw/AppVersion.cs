/*
 * Holds separate version strings for the iOS and Android apps.
 */
namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class AppVersion
    {
        public string iosVersion { get; set; }
        public string androidVersion { get; set; }
    }
}
