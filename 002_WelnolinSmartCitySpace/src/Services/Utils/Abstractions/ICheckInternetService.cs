/*
 * A contract with a single check: whether a network connection is available now.
 */
namespace Welnolin.SmartCitySpace.Services.Utils.Abstractions
{
    interface ICheckInternetService
    {
        bool IsNetworkAvailable();
    }
}
