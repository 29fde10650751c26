namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// A smart app entry listed by LiSmartAppsViewModel; no member is read.
    /// </summary>
    public class Lisk_Apps
    {
    }
}
