/*
 * Keeps the app's stored login as a single Xamarin.Auth Account under the service id App.AppName.
 * The save methods build an Account with named properties and give it to SecureAccountStorage,
 * which replaces whatever was stored before. Reads take the first stored account that has every
 * required key and matches the configured organization. Existence checks and deletion go straight
 * to the storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Settings;

namespace Welnolin.SmartCitySpace.Auth
{
    // https://github.com/xamarin/Essentials/issues/308
    public static class CredentialsService
    {
        /// <summary>
        /// Created once in the static constructor; every method reads and writes through this one
        /// instance.
        /// </summary>
        private static readonly IAccountStorage accountStorage;
        static CredentialsService()
        {
            accountStorage = new SecureAccountStorage();
        }

        /// <summary>
        /// Returns null when nothing is stored or no stored account passes IsValid.
        /// </summary>
        private async static Task<Account> FirstOrDefaultAccount()
            => (await accountStorage.FindAccounts(App.AppName)).Where(account => IsValid(account)).FirstOrDefault();

        private static bool IsValid(Account account)
        {
            if (account == null || account?.Properties == null) return false;

            var accountProperties = account.Properties;

            // A record passes only with all six keys; SaveCredentialsToken writes every one of
            // them, while SaveCredentials writes no Scheme, Token, Roles or TokenId.
            if (!accountProperties.ContainsKey("UserId")
                || !accountProperties.ContainsKey("Scheme")
                || !accountProperties.ContainsKey("Token")
                || !accountProperties.ContainsKey("Roles")
                || !accountProperties.ContainsKey("TokenId")
                || !accountProperties.ContainsKey("Organization")
                )
                return false;

            // A blank alias accepts any organization; otherwise the stored value must match
            // exactly, so alias "a" rejects a record saved with "b".
            var organization = ApplicationHostSettings.OrganizationNameAlias;
            return (string.IsNullOrWhiteSpace(organization) || organization.Equals(accountProperties["Organization"]));
        }

        public async static Task<bool> SaveCredentials(string userId, string username, string password, string organization)
        {
            // Any blank id, name or password skips saving and returns false; organization is not
            // checked.
            if (!string.IsNullOrWhiteSpace(userId)
                 && !string.IsNullOrWhiteSpace(username) 
                 && !string.IsNullOrWhiteSpace(password))
            {
                Account account = new Account() { Username = userId };
                account.Properties.Add("UserId", userId);
                account.Properties.Add("Login", username);
                account.Properties.Add("Password", password);
                account.Properties.Add("Organization", organization);

                return await accountStorage.SaveAsync(account, App.AppName);
            }
            return false;
        }
        public async static Task<bool> SaveCredentialsToken(string userId, string scheme, string token, 
            string tokenId, string organization, List<string> roles)
        {
            // Only user id, scheme and token must be non-blank; tokenId, organization and roles
            // may be null.
            if (!string.IsNullOrWhiteSpace(userId)
                && !string.IsNullOrWhiteSpace(scheme)
                && !string.IsNullOrWhiteSpace(token))
            {
                Account account = new Account() { Username = userId };
                account.Properties.Add("UserId", userId);
                // Roles are stored as one JSON array string, for example ["x","y"].
                account.Properties.Add("Roles", JsonConvert.SerializeObject(roles));
                account.Properties.Add("Scheme", scheme);
                account.Properties.Add("Token", token);
                account.Properties.Add("TokenId", tokenId);
                account.Properties.Add("Organization", organization);

                return await accountStorage.SaveAsync(account, App.AppName);
            }
            return false;
        }

        public async static Task<Dictionary<string, string>> GetProperties()
        {
            return (await FirstOrDefaultAccount())?.Properties;
        }

        public async static Task AddProperty(string name, string value)
        {
            var account = await FirstOrDefaultAccount();
            if (account != null)
            {
                // The indexer adds the key or overwrites an existing value.
                account.Properties[name] = value;
            }
            await accountStorage.SaveAsync(account, App.AppName);
        }

        public static void DeleteCredentials()
        {
            // Removes the whole stored entry for the app, not a single property.
            accountStorage.Remove(App.AppName);
        }

        /// <summary>
        /// Проверяет наличие сохраненных данных для автологина.
        /// Также проверяет что данные не устарели перед проверкой.
        /// </summary>
        /// <returns></returns>
        public async static Task<bool> IsCredentialsExist()
        {
            // The storage's CheckAuth also deletes an entry that holds no readable accounts before
            // returning false.
            return (await accountStorage.CheckAuth(App.AppName));
        }
    }
}
