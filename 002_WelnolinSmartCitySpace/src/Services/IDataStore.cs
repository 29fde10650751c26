/*
 * Generic async CRUD contract keyed by a string id. Add, update and delete report their outcome as
 * a bool, and listing takes an optional forceRefresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
