/*
 * Provides the default log category and a `Write` method with an empty body, so calls to it have
 * no effect.
 */
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Services;

namespace Welnolin.SmartCitySpace
{
  public static class DebugLog
  {
    public const string APP_EVENTS = "app_events";


    public static void Write(string message = "\n", string category = APP_EVENTS)
    {

    }
  }
}
