/*
 * Lists a user's realties asynchronously, with forceRefresh defaulting to false; DropCache takes
 * an optional user id that defaults to null.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Services
{
    public interface IRealtyService
    {
        Task<List<Realty>> GetRealtiesByUser(string userId, bool forceRefresh = false);
        void DropCache(string userId = null);
    }
}
