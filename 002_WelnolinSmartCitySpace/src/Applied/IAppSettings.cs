/*
 * Supplies the app's settings object; NotificationHelper resolves its implementation through
 * DependencyService.
 */
using Welnolin.SmartCitySpace.Settings;

namespace Welnolin.SmartCitySpace.Applied
{
    public interface IAppSettings
    {
        AppSettings GetAppSettings();
    }
}
