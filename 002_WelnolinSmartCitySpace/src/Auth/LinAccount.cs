/*
 * Holds one Account, written to JSON as its serialized string.
 */
using Newtonsoft.Json;
using Xamarin.Auth;

namespace Welnolin.SmartCitySpace.Auth
{
    public class LinAccount
    {
        [JsonConverter(typeof(LinAccountToEssential))]
        public Account Account { get; set; }
    }
}
