/*
 * Two parameterless async reads: status data and app version data.
 */
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IStatusWebWork
    {
        Task<StatusData> GetStatusDataAsync();

        Task<AppVersion> GetAppVersionDataAsync();
    }
}
