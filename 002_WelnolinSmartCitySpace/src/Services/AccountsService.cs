using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.Auth;

namespace Welnolin.SmartCitySpace.Services
{
    /// <summary>
    /// Сервис, производящий операции над лицевыми счетами
    /// </summary>
    public class AccountsService : IAccountsService
    {
        /// <summary>
        /// Сбрасывает кэш лицевых счетов у заданной недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор недвижимости или null, если требуется сбросить весь кэш</param>
        public void DropCache(string realtyId = null)
        {
            //если не опреден идентификатор объекта - сбрасываем полностью
            if (realtyId == null)
            {
                // A null realtyId clears accounts of every property at once.
                AccountsByRealty.Clear();
                return;
            }

            //сбрасываем кэш для указанного объекта
            if (AccountsByRealty.ContainsKey(realtyId))
                AccountsByRealty.Remove(realtyId);
        }

        /// <summary>
        /// Загружает лицевые счета, привязанные к объекту недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор объекта</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные лицевые счета</returns>
        public async Task<List<Account>> GetAccountsByRealty(string realtyId, bool forceRefresh = false)
        {
            //если не требуется обновление из бэкенда, и в кэше найдены данные об этом объекте - возвращаем данные из кэша
            if (!forceRefresh && realtyId != null && AccountsByRealty.TryGetValue(realtyId, out var cachedAccounts))
                return cachedAccounts;

            //если обновление требуется, или данных об объекте нет в кэше, загружаем их
            var accounts = await AccountWebWork.GetAccountsByRealtyAndCurrentUser(realtyId);

            //помещем найденные лицевые счета в кэш
            if (realtyId != null)
                AccountsByRealty[realtyId] = accounts;

            // A null realtyId is never cached, so such calls always load from the backend.
            return accounts;
        }

        /// <summary>
        /// Get bill history by account Id.
        /// </summary>
        /// <param name="accountId">Идентификатор лицевого счета</param>
        /// <returns>История начислений</returns>
        public async Task<List<BillHistory>> GetBillHistoryByAccountId(string accountId, bool forceRefresh = false)
        {
            // Not cached and forceRefresh is unused; always asks for 6 entries of history for the
            // current user, whatever account is given.
            return AccountWebWork.GetBillHistoryBy(accountId, 6, AccountManager.CurrentUserId);
        }

        /// <summary>
        /// Get payment history by account Id.
        /// </summary>
        /// <param name="accountId">Идентификатор лицевого счета</param>
        /// <returns>История оплат</returns>
        public async Task<List<PaymentHistory>> GetPaymentHistoryByAccountId(string accountId, bool forceRefresh = false)
        {
            // Same as bill history: no cache, forceRefresh unused, fixed count of 6 for the
            // current user.
            return AccountWebWork.GetPaymentHistoryBy(accountId, 6, AccountManager.CurrentUserId);
        }

        //кэш лицевых счетов, привязанож к объекту недвижимости
        private readonly Dictionary<string, List<Account>> AccountsByRealty = new Dictionary<string, List<Account>>();
    }

    /// <summary>
    /// Cервис, производящий операции над лицевыми счетами
    /// (устарел, перейти на "AccountsService")
    /// </summary>
    [System.Obsolete]
    public class AccountsManager
    {
        //сервис, исполняющий операции над лицевыми счетами
        private readonly IAccountsService service = new AccountsService();

        /// <summary>
        /// Загружает лицевые счета, привязанные к объекту недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор объекта</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные лицевые счета</returns>
        public async Task<List<Account>> GetAccountsByRealty(string realtyId, bool forceRefresh = false)
        {
            // This manager owns a separate AccountsService, so its cache is not shared with other
            // instances.
            return await service.GetAccountsByRealty(realtyId, forceRefresh);
        }

        /// <summary>
        /// Get bill history by account Id.
        /// </summary>
        /// <param name="accountId">Идентификатор лицевого счета</param>
        /// <returns>История начислений</returns>
        public async Task<List<BillHistory>> GetBillHistory(string accountId, bool forceRefresh = false)
        {
            // forceRefresh is passed through but the service ignores it for history.
            return await service.GetBillHistoryByAccountId(accountId, forceRefresh);
        }

        /// <summary>
        /// Get payment history by account Id.
        /// </summary>
        /// <param name="accountId">Идентификатор лицевого счета</param>
        /// <returns>История оплат</returns>
        public async Task<List<PaymentHistory>> GetPaymentHistory(string accountId, bool forceRefresh = false)
        {
            // forceRefresh is passed through but the service ignores it for history.
            return await service.GetPaymentHistoryByAccountId(accountId, forceRefresh);
        }

        /// <summary>
        /// Сбрасывает кэш лицевых счетов у заданной недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор недвижимости или null, если требуется сбросить весь кэш</param>
        public void DropCache(string realtyId = null)
        {
            // A null realtyId clears the whole account cache of this manager's service.
            service.DropCache(realtyId);
        }
    }
}
