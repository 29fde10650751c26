/*
 * Pages a meter's history entries by meter id using offset and limit.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IMeterHistoryWebWork
    {
        Task<List<MeterHistory>> GetMeterHistoryAsync(string meterId, int offset, int limit);
    }
}
