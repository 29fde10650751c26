/*
 * Asynchronous lookups of a realty's accounts and of an account's bill and payment history.
 * forceRefresh defaults to false, and calling DropCache with no argument passes a null account id.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Services
{
    public interface IAccountsService
    {
        Task<List<Account>> GetAccountsByRealty(string realtyId, bool forceRefresh = false);
        Task<List<BillHistory>> GetBillHistoryByAccountId(string accountId, bool forceRefresh = false);
        Task<List<PaymentHistory>> GetPaymentHistoryByAccountId(string accountId, bool forceRefresh = false);
        void DropCache(string accountId = null);
    }

}
