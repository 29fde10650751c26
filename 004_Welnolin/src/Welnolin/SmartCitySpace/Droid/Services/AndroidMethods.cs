/*
 * Closes the app by killing the current process by its own id.
 */
using Android.OS;
using Welnolin.SmartCitySpace.Applied;

namespace Welnolin.SmartCitySpace.Droid.Services
{
    public class AndroidMethods : IAndroidMethods
    {
        public void CloseApp()
        {
            Process.KillProcess(Process.MyPid());
        }
    }
}
