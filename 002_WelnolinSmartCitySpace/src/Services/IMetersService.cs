/*
 * Lists a realty's meters asynchronously, with forceRefresh defaulting to false; DropCache takes
 * an optional realty id that defaults to null.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Services
{
    public interface IMetersService
    {
        Task<List<MeterInfo>> GetMetersByRealty(string realtyId, bool forceRefresh = false);
        void DropCache(string realtyId = null);
    }
}
