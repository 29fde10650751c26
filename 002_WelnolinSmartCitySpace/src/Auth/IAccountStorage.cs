/*
 * Keeps Xamarin.Auth accounts under a service ID: it finds and saves them asynchronously, removes
 * them synchronously, and checks authorization for a service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Welnolin.SmartCitySpace.Auth
{
    public interface IAccountStorage
    {
        Task<List<Account>> FindAccounts(string serviceId);

        Task<bool> SaveAsync(Account account, string serviceId);

        bool Remove(string serviceId);

        Task<bool> CheckAuth(string serviceId);
    }
}
