// Stand-in for Xamarin.Auth (not served here): the Account record and its string form
// ("__username__=<escaped>&<key>=<escaped>&..."). A null property value is kept as an empty string.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Auth
{
    /// <summary>
    /// Unlike the Xamarin.Auth Account, this one has no Cookies container, so its serialized string
    /// carries only the username and properties.
    /// </summary>
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string Serialize()
            => string.Join("&", new[] { new KeyValuePair<string, string>("__username__", Username) }.Concat(Properties)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));

        public static Account Deserialize(string serializedString)
        {
            var account = new Account();
            foreach (var pair in serializedString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=');
                var key = Uri.UnescapeDataString(kv[0]);
                var value = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                if (key == "__username__") account.Username = value;
                else account.Properties[key] = value;
            }
            return account;
        }
    }

    public class AccountStoreException : Exception
    {
        public AccountStoreException(string message) : base(message) { }
    }
}
