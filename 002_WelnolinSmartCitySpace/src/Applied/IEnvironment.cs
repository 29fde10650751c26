/*
 * Reads the operating system's light or dark theme, synchronously or asynchronously; the Theme
 * enum also offers Auto.
 */
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Applied
{
    public interface IEnvironment
    {
        Theme GetOperatingSystemTheme();
        Task<Theme> GetOperatingSystemThemeAsync();
    }

    public enum Theme
    {
        Light,
        Dark,
        Auto,
    }
}
