/*
 * Realty calls: list realties with or without accounts, fetch one realty, and search suitable
 * addresses by a query with an optional organization alias that defaults to null. It also links a
 * realty to an account and unlinks it. Linking returns WebWorkResult, whereas unlinking returns a
 * plain string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IRealtyWebWork
    {
        Task<List<Realty>> GetRealtiesWithAccounts();

        Task<List<Realty>> GetRealties();

        Task<Realty> GetRealty(string realtyId);

        Task<List<SuitableAddressDto>> GetSuitableAddress(string queryString, string organizationAlias = null);

        Task<WebWorkResult> AddRealtyToAccount(string addressVerCommonId, string apartmentNumber, string accountNumber);

        Task<string> RemoveRealtyFromAccount(string realtyId);
    }
}
