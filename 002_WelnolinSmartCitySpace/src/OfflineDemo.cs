/*
 * Exposes `Policy`'s offline demo flag. The async variant can first wait a random time before
 * answering.
 */
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace
{
    public static class OfflineDemo
    {
        public static bool IsDemo()
        {
            return Policy.IsDemoModeOffline;
        }

        public static async Task<bool> IsDemoWithRandomDelay()
        {
            if (!Policy.IsDemoModeOffline) return false;
            if (!Policy.IsDemoModeOfflineRandomDelayApplied) return true;
            // `Next(max)` waits between 0 and max−1 ms, so a max of 2000 gives at most 1999 ms.
            await Task.Delay(General.Rnd.Next(Policy.RandomDelayMaxMs));
            return true;
        }
    }
}
