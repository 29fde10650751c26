/*
 * Gives callers a static entry point for account data and finance history. The account lookup goes
 * through RealtyWebWork, while the history getters resolve the platform-registered IAccountWebWork
 * through DependencyService and wait for its task to finish. The two parse helpers turn a paged
 * finance-history JSON payload into BillHistory or PaymentHistory models. Their mapping is the
 * same as the static parsers in AccountWebWorkImpl.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.WebWork
{
    public static class AccountWebWork
    {
        static AccountWebWork()
        {
        }

        public static async Task<List<Account>> GetAccountsByRealtyAndCurrentUser(string realtyId, IDataStore<Account> dataStore = null)
        {
            // Fetches every realty and picks the one whose Id equals realtyId with List.Find; when
            // nothing matches, Find returns null and reading Accounts throws
            // NullReferenceException.
            var realties = await RealtyWebWork.GetRealties(null);
            var realty = realties.Find(item => item.Id == realtyId);
            return realty.Accounts;
        }


        public static List<BillHistory> GetBillHistoryBy(string accountId, int months, string userId, IDataStore<Account> dataStore = null)
        {
            // Waits on the task through .Result, so the calling thread stays blocked until the
            // request and parsing complete; a failure surfaces wrapped in an AggregateException.
            return DependencyService.Get<IAccountWebWork>().GetBillHistoryByAsync(accountId).Result;
        }

        public static List<PaymentHistory> GetPaymentHistoryBy(string accountId, int months, string userId, IDataStore<Account> dataStore = null)
        {
            // Same blocking pattern as the bill getter, but it uses the payments request.
            return DependencyService.Get<IAccountWebWork>().GetPaymentHistoryByAsync(accountId).Result;
        }

        /// <summary>
        /// Unknown JSON members are ignored, and each raw entry's creationDate, amount, billFileUrl
        /// and source become DateTime, Amount, BillFileUrl and Title; an empty List yields an empty
        /// result.
        /// </summary>
        public static List<BillHistory> ParseBillHistoryJson(string jsonData)
        {
            PagedListWrapper<BillAndPaymentRaw> reqBillHistory;
            var billAndPaymentsList = new List<BillHistory>();

            reqBillHistory = JsonConvert.DeserializeObject<PagedListWrapper<BillAndPaymentRaw>>
                (jsonData, new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                });

            foreach (var item in reqBillHistory.List)
            {
                var billAndPayment = new BillHistory()
                {
                    DateTime = item.creationDate,
                    Amount = item.amount,
                    BillFileUrl = item.billFileUrl,
                    Title = item.source
                };
                billAndPaymentsList.Add(billAndPayment);
            }

            return billAndPaymentsList;
        }

        /// <summary>
        /// Uses the same mapping as the bill parser, except that no file URL is copied and every
        /// entry is set to IsConfirmed = true.
        /// </summary>
        public static List<PaymentHistory> ParsePaymentHistoryJson(string jsonData)
        {
            PagedListWrapper<BillAndPaymentRaw> reqBillHistory;
            var billAndPaymentsList = new List<PaymentHistory>();

            reqBillHistory = JsonConvert.DeserializeObject<PagedListWrapper<BillAndPaymentRaw>>
                (jsonData, new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                });

            foreach (var item in reqBillHistory.List)
            {
                var billAndPayment = new PaymentHistory()
                {
                    DateTime = item.creationDate,
                    Amount = item.amount,
                    Title = item.source,
                    IsConfirmed = true
                };
                billAndPaymentsList.Add(billAndPayment);
            }

            return billAndPaymentsList;
        }

        /// <summary>
        /// The members keep their implicit values Bills=0, Payments=1, OnlinePayments=2, All=3. The
        /// requests send them as these integers, so reordering the members changes what the server
        /// receives.
        /// </summary>
        public enum OperationType
        {
            Bills,
            Payments,
            OnlinePayments,
            All
        }
    }
}
