/*
 * Provides the fixed-credential authenticator that the offline demo login returns, together with
 * plain data classes for user info, notification settings and user setting values. The mock's
 * identity values are read-only, so Restore and SignOut change nothing in memory and only touch
 * stored credentials.
 */
using Welnolin.SmartCitySpace.Services;

using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Auth.v1
{
    public class MockAuthenticator : IAuthenticator
    {
        public string UserID { get; } = "1825659";
        private string Login { get; } = "+70000000000";
        private string Password { get; } = "<DEMO_PASSWORD>";
        private string Organization { get; } = "bereg";
        private DateTime LoginDate { get; set; }

        public MockAuthenticator()
        {
            LoginDate = DateTime.Now;
        }
        public bool Authenticate(System.Net.Http.Headers.HttpRequestHeaders httpHeaders)
        {
            httpHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", $"{Login}:{Password}".Base64Encode());
            // Unlike the other authenticators, this uses Add, which validates the header and
            // throws on an invalid value instead of returning false.
            httpHeaders.Add("organizationAlias", Organization);
            return true;
        }
        /// <summary>
        /// Only reports whether any stored credentials exist. Nothing is read back, because the
        /// values are fixed.
        /// </summary>
        public async Task<bool> Restore()
        {
            var cred = await CredentialsService.GetProperties();
            if (cred == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the fixed values, so a later restore finds the same demo identity.
        /// </summary>
        public async Task<bool> Store()
        {
            return await CredentialsService.SaveCredentials(UserID, Login, Password, Organization);
        }

        /// <summary>
        /// Deletes the stored credentials. The fixed in-memory values stay in place.
        /// </summary>
        public async Task SignOut()
        {
            CredentialsService.DeleteCredentials();
            await Task.CompletedTask;
        }
    }

    public class UserInfo
    {
        public string ID { get; set; }
        public string Showname { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool IsEmailConfirmed { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can enumerate it before any settings are set.
        /// </summary>
        public System.Collections.Generic.List<UserSettingsValueDto> BillFilesSettings { get; set; } = new System.Collections.Generic.List<UserSettingsValueDto>();
    }

    public class NotificationSetting
    {
        public string RuleId { get; set; }
        public string Description { get; set; }
        public string EventType { get; set; }
        public bool Subscribed { get; set; }
    }

    /// <summary>
    /// Each property maps to a camelCase JSON field via its JsonProperty attribute.
    /// </summary>
    public class UserSettingsValueDto
    {
        [Newtonsoft.Json.JsonProperty("settingToken")]
        public string SettingToken { get; set; }

        [Newtonsoft.Json.JsonProperty("settingId")]
        public string SettingId { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public bool Value { get; set; }

        [Newtonsoft.Json.JsonProperty("isDisabled")]
        public bool IsDisabled { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("priority")]
        public int Priority { get; set; }
    }
}
