/*
 * Stores accounts for a service id in Xamarin.Essentials SecureStorage as a JSON array of
 * Account.Serialize strings. SaveAsync replaces the stored array with one holding only the new
 * account. FindAccounts and CheckAuth deserialize that array, and CheckAuth deletes an entry that
 * yields no accounts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace Welnolin.SmartCitySpace.Auth
{
    /// <summary>
    /// Storage base on <see cref="SecureStorage"/>.
    /// </summary>
    public class SecureAccountStorage : IAccountStorage
    {
        public async Task<bool> SaveAsync(Account account, string serviceId)
        {
            try
            {

                // The list read back is cleared before the add, so any earlier accounts are
                // overwritten and exactly one remains.
                List<LinAccount> accountStoreAccounts = await FindAccountsForServiceAsync(serviceId);

                accountStoreAccounts.Clear();
                accountStoreAccounts.Add(new LinAccount { Account = account });

                List<string> accList = new List<string>();

                foreach (LinAccount accountS in accountStoreAccounts)
                {
                    accList.Add(accountS.Account.Serialize());
                }

                string serializedAccounts = JsonConvert.SerializeObject(accList);

                await SecureStorage.SetAsync(serviceId, serializedAccounts);

                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure, including SecureStorage errors, is reported and returned as false.
                App.RegisterException(ex);
                return false;
            }
        }

        public bool Remove(string serviceId)
        {
            return SecureStorage.Remove(serviceId);
        }

        public async Task<bool> CheckAuth(string serviceId)
        {
            // A missing key gives null here and returns false without touching storage.
            var str = await SecureStorage.GetAsync(serviceId);
            if (str == null)
                return false;

            var accounts = DeserializeAccounts(str);
            var ok = ((accounts?.Count ?? 0) > 0);

            // An entry that can't be read, or holds an empty array, is removed so later checks
            // return false at once.
            if (!ok) Remove(serviceId);
            return ok;
        }

        public async Task<List<Account>> FindAccounts(string serviceId)
        {
            try
            {
                // Entries whose Account came back null are dropped from the result.
                return (await FindAccountsForServiceAsync(serviceId))
                     .Select(x => x.Account)
                     .Where(z => z != null).ToList();
            }
            catch (AccountStoreException)
            {
                return new List<Account>();
            }
        }

        private static List<LinAccount> DeserializeAccounts(string stringToDeserialize)
        {
            // A null input or one unreadable entry throws inside this try, so the whole list is
            // discarded and an empty one returned.
            try
            {
                var stringList = JsonConvert.DeserializeObject<List<string>>(stringToDeserialize);
                var convertedList = new List<LinAccount>();

                foreach ( string accountString in stringList)
                {
                    convertedList.Add(new LinAccount { Account = Account.Deserialize(accountString) });
                }

                return convertedList;
            } catch
            {
                DebugLog.Write("[DeserializeAccounts: stored accounts could not be read]", "app_events");
            }
            return new List<LinAccount>();
        }

        private async Task<List<LinAccount>> FindAccountsForServiceAsync(string serviceId)
        {
            return DeserializeAccounts(await SecureStorage.GetAsync(serviceId));
        }
    }
}
