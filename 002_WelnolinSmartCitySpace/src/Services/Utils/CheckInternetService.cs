/*
 * Reports whether the device has network access through Xamarin.Essentials connectivity; any
 * access level other than None counts as available.
 */
using Welnolin.SmartCitySpace.Services.Utils.Abstractions;
using Xamarin.Essentials;

namespace Welnolin.SmartCitySpace.Services.Utils
{
    class CheckInternetService : ICheckInternetService
    {
        public bool IsNetworkAvailable()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return false;
            else
                return true;
        }
    }
}
