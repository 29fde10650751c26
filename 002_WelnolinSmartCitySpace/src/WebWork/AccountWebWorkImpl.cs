/*
 * Implements the account web calls. It builds GET requests with query parameters, runs them
 * through ExecuteRequestAsync from WebWorkBase and hands the response text to a parser that maps
 * raw DTOs onto models. Finance history uses one endpoint for bills and payments and tells them
 * apart by the integer operationType parameter. Both come in an unpaged form and in a form that
 * adds offset and limit. An account lookup by id goes through IRealtyWebWork rather than its own
 * endpoint.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Forms;
namespace Welnolin.SmartCitySpace.WebWork
{
    /// <summary>
    /// Converts between DateTime and a JSON number of milliseconds since the Unix epoch in UTC. For
    /// example, reading 1500 gives the epoch plus 1.5 seconds, and writing that value back emits
    /// 1500.
    /// </summary>
    public class MillisecondEpochConverter : DateTimeConverterBase
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The millisecond count is written as a raw token with the invariant culture, so
            // locale decimal separators never reach the JSON. A fractional part can appear when
            // the DateTime has sub-millisecond ticks.
            writer.WriteRawValue(((DateTime)value - _epoch).TotalMilliseconds
                                 .ToString(CultureInfo.InvariantCulture));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields null. Any other token is unboxed straight to long, so it must
            // come in as an integer; a floating-point token throws InvalidCastException.
            if (reader.Value == null) { return null; }
            return _epoch.AddMilliseconds((long)reader.Value);
        }
    }


    /// <summary>
    /// Holds one finance-history entry in its wire shape; both bill and payment parsing read this
    /// same type.
    /// </summary>
    public class BillAndPaymentRaw
    {
        /// <summary>
        /// creationDate is parsed as an ISO 8601 date string, not as epoch milliseconds.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime creationDate { get; set; }
        public double amount { get; set; }
        public string source { get; set; }
        public string operationType { get; set; }
        public string billFileUrl { get; set; }
    }

    public class BillAndPaymentRawRoot
    {
        public List<BillAndPaymentRaw> billAndPaymentDtos { get; set; }
    }


    public class AccountWebWorkImpl : WebWorkBase, IAccountWebWork
    {
        public async Task<List<Account>> GetAccountsByRealtyAndCurrentUser(string realtyId)
        {
            // Sends realtyId as the single query parameter and turns the returned JSON array into
            // Account models through ParseJson.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/site/getAccounts", new Dictionary<string, string> { { "realtyId", realtyId } }), content => ParseJson(content), true, false);
        }

        public async Task<Account> GetAccountById(string accountId)
        {
            // Walks each realty's account list and returns the first account whose Id matches. If
            // no realty holds it, the method returns null.
            var realties = await DependencyService.Get<IRealtyWebWork>().GetRealtiesWithAccounts();
            foreach (var realty in realties)
            {
                var account = realty.Accounts.Where(z => z.Id == accountId).FirstOrDefault();
                if (account != null)
                {
                    return account;
                }
            }
            return null;
        }

        private List<Account> ParseJson(string content)
        {
            // Uses the shared Default serializer settings and copies Id, AccountNumber, Balance as
            // Amount and ServiceName as Title into new Account objects.
            var jsonData = Deserialize<List<AccountRaw>>(content, Default);
            var accounts = new List<Account>();

            jsonData.ForEach(a =>
            {
                var account = new Account() { Id = a.Id, AccountNumber = a.AccountNumber, Amount = a.Balance, Title = a.ServiceName };
                accounts.Add(account);
            });

            return accounts;
        }

        public async Task<List<BillHistory>> GetBillHistoryByAsync(string accountId)
        {
            // Sends operationType "0" (Bills) with the account id under the query name
            // accountNumber, without paging parameters.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getFinanceHistory", new Dictionary<string, string> { { "operationType", ((int)AccountWebWork.OperationType.Bills).ToString() }, { "accountNumber", accountId } }), content => ParseBillHistoryJson(content), true, false);
        }

        public async Task<List<PaymentHistory>> GetPaymentHistoryByAsync(string accountId)
        {
            // The same request as the bill call, except that operationType is "1" (Payments).
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getFinanceHistory", new Dictionary<string, string> { { "operationType", ((int)AccountWebWork.OperationType.Payments).ToString() }, { "accountNumber", accountId } }), content => ParsePaymentHistoryJson(content), true, false);
        }

        /// <summary>
        /// Static parser used by the request lambdas below. It ignores unknown members and maps
        /// each paged entry onto BillHistory.
        /// </summary>
        public static List<BillHistory> ParseBillHistoryJson(string jsonData)
        {
            PagedListWrapper<BillAndPaymentRaw> reqBillHistory;
            var billAndPaymentsList = new List<BillHistory>();

            reqBillHistory = JsonConvert.DeserializeObject<PagedListWrapper<BillAndPaymentRaw>>(jsonData, new JsonSerializerSettings()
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
        /// Static payment parser. It copies no file URL and marks each entry as confirmed.
        /// </summary>
        public static List<PaymentHistory> ParsePaymentHistoryJson(string jsonData)
        {
            PagedListWrapper<BillAndPaymentRaw> reqBillHistory;
            var billAndPaymentsList = new List<PaymentHistory>();

            reqBillHistory = JsonConvert.DeserializeObject<PagedListWrapper<BillAndPaymentRaw>>(jsonData, new JsonSerializerSettings()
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
        /// The paged payment request adds offset and limit as decimal strings. For example, offset
        /// 20 and limit 10 are sent as "20" and "10" next to operationType "1".
        /// </summary>
        public async Task<List<PaymentHistory>> GetPaymentHistoryByAsync(string accountId, int offset, int limit)
        {
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getFinanceHistory", new Dictionary<string, string>    {
                    {"operationType", ((int) AccountWebWork.OperationType.Payments).ToString()},
                    {"accountNumber", accountId},
                    {"offset", offset.ToString()},
                    {"limit", limit.ToString()}
                }), content => ParsePaymentHistoryJson(content), true, false);
        }

        /// <summary>
        /// The paged bill request has the same four parameters, with operationType "0".
        /// </summary>
        public async Task<List<BillHistory>> GetBillHistoryByAsync(string accountId, int offset, int limit)
        {
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getFinanceHistory", new Dictionary<string, string>    {
                    {"operationType", ((int) AccountWebWork.OperationType.Bills).ToString()},
                    {"accountNumber", accountId},
                    {"offset", offset.ToString()},
                    {"limit", limit.ToString()}
                }), content => ParseBillHistoryJson(content), true, false);
        }
    }
}
