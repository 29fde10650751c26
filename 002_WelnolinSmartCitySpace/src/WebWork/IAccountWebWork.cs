/*
 * Async remote calls for accounts: list a realty's accounts for the current user, fetch one
 * account, and read payment and bill history. History comes either whole or paged through the
 * offset and limit overloads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IAccountWebWork
    {
        Task<List<Account>> GetAccountsByRealtyAndCurrentUser(string realtyId);
        Task<List<PaymentHistory>> GetPaymentHistoryByAsync(string accountId);
        Task<List<BillHistory>> GetBillHistoryByAsync(string accountId);
        Task<List<PaymentHistory>> GetPaymentHistoryByAsync(string accountId, int offset, int limit);
        Task<List<BillHistory>> GetBillHistoryByAsync(string accountId, int offset, int limit);
        /// <summary>
        /// The parameter is named accountNumber, although the method is GetAccountById.
        /// </summary>
        Task<Account> GetAccountById(string accountNumber);
    }
}
