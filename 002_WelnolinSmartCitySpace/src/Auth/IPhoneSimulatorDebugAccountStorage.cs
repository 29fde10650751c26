/*
 * Stores accounts for a service id in ApplicationProperty, in place of the keychain-backed
 * SecureStorage. The value is a JSON array of Account.Serialize strings. Saving keeps only the
 * newest account. Reading deserializes the whole array, and any failure along the way yields an
 * empty list. The save, find, check and remove steps mirror SecureAccountStorage.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace Welnolin.SmartCitySpace.Auth
{
    /// <summary>
    /// It's kind of a workaround for iPhone simulator not knowing its keychain.
    /// </summary>
    public class IPhoneSimulatorDebugAccountStorage : Auth.IAccountStorage
    {
        public async Task<bool> SaveAsync(Account account, string serviceId)
        {
            try
            {
                // The list read back is cleared before the add, so the stored array always holds
                // exactly this one account.
                List<LinAccount> accountStoreAccounts = await FindAccountsForServiceAsync(serviceId);
                accountStoreAccounts.Clear();
                accountStoreAccounts.Add(new LinAccount { Account = account });

                List<string> accList = new List<string>();

                foreach (LinAccount accountS in accountStoreAccounts)
                {
                    accList.Add(accountS.Account.Serialize());
                }

                string serializedAccounts = JsonConvert.SerializeObject(accList);

                await ApplicationProperty.SaveAsync(serviceId, serializedAccounts);
                return true;
            }
            catch (System.Exception ex)
            {
                // Failures are reported and turned into false rather than thrown to the caller.
                App.RegisterException(ex);
                return false;
            }
            
        }

        public bool Remove(string serviceId)
        {
            // Reports true whatever ApplicationProperty.Remove did.
            ApplicationProperty.Remove(serviceId);
            return true;
        }

        public async Task<bool> CheckAuth(string serviceId)
        {
            var str = ApplicationProperty.GetValueOrDefault<string>(serviceId);
            if (str == null)
                return false;

            // A stored value with no readable accounts, such as malformed JSON or an empty array,
            // is deleted and reported as absent.
            var accounts = DeserializeAccounts(str);
            var ok = ((accounts?.Count ?? 0) > 0);

            if (!ok) Remove(serviceId);
            return ok;
        }

        /// <summary>
        /// Entries whose Account came back null are dropped from the result.
        /// </summary>
        public async Task<List<Account>> FindAccounts(string serviceId)
        {
            try
            {
                // Synchronously execute this part, but asynchronously
                // return the result so the caller doesn't have to know.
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
            // A null input (no stored value) or one unreadable entry throws inside this try, so
            // the whole list is discarded and an empty one returned.
            try
            {
                var stringList = JsonConvert.DeserializeObject<List<string>>(stringToDeserialize);
                var convertedList = new List<LinAccount>();

                foreach (string accountString in stringList)
                {
                    convertedList.Add(new LinAccount { Account = Account.Deserialize(accountString) });
                }

                return convertedList;
            }
            catch
            {
                DebugLog.Write("[DeserializeAccounts: stored accounts could not be read]", "app_events");
            }
            return new List<LinAccount>();
        }

        private async Task<List<LinAccount>> FindAccountsForServiceAsync(string serviceId)
        {
            return DeserializeAccounts(ApplicationProperty.GetValueOrDefault<string>(serviceId));
        }
    }
}
