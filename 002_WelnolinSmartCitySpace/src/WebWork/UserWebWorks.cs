/*
 * Reads and saves the current user's profile and notification settings through the REST helpers of
 * WebWorkBase. Profile data is mapped between the app's UserInfo and a private wire shape by the
 * nested adapter in both directions. Reads go through ExecuteRequestAsync, so failures return a
 * fallback object instead of throwing; writes go through ExecutePostRequestAsync and report a
 * WebWorkResult. GetUserInfoByAuth is the exception: it sends its own request with a
 * caller-supplied authenticator.
 */
using System;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Threading.Tasks;
using System.Text;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Auth.v1;
using Newtonsoft.Json;
using System.Net.Http;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Settings;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class UserWebWorks : WebWorkBase, IUserWebWorks
    {
        public async Task<UserInfo> GetCurrentUserInfo()
        {
            return await ExecuteRequestAsync(
                () =>
                {
                    return CreateGetRequest("/rest/getUserSettings");
                }, (content) =>
                {
                    // The body is parsed with Default, whose NullValueHandling.Ignore keeps the
                    // empty BillFilesSettings list when the JSON holds null there.
                    return UserInfoAdapter.GetUserInfoFromRawData(JsonConvert.DeserializeObject<UserInfoRawData>(content, Default));
                }, true);
        }

        public async Task<Auth.v1.UserInfo> GetUserInfoByAuth(IAuthenticator auth)
        {
            // Unlike the other members, this builds the request by hand, takes headers from the
            // auth argument instead of AccountManager, and applies no IsAuthorized check or
            // Policy.
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{ApplicationHostSettings.REST_webaddress}/rest/getUserInfo")
            };
            auth.Authenticate(request.Headers);
            // A client is created and disposed per call; network errors from SendAsync reach the
            // caller, because nothing here catches them.
            using (var client = new HttpClient())
            using (var response = await client.SendAsync(request))
            {
                // The status code is not checked, so any body is parsed as user info; these
                // settings ignore unknown members but, without Default, a JSON null does overwrite
                // BillFilesSettings.
                return UserInfoAdapter.GetUserInfoFromRawData(JsonConvert.DeserializeObject<UserInfoRawData>(
                    await response.Content.ReadAsStringAsync(), new JsonSerializerSettings
                    {
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    }));
            }
        }

        public async Task<WebWorkResult> SaveUserInfo(UserInfo userInfo)
        {
            // The profile is converted to the wire shape and posted as UTF-8 JSON; the result
            // comes from the base's status-aware parsing of the reply.
            return await ExecutePostRequestAsync(() =>
            {
                var sc = new StringContent(
                    JsonConvert.SerializeObject(UserInfoAdapter.GetUserInfoRaw(userInfo), Default),
                    Encoding.UTF8, "application/json");
                return CreatePostRequest("/rest/postUserSettings", sc);
            });
        }

        /// <summary>
        /// Maps field by field between UserInfo and the wire shape; Messages has no UserInfo
        /// counterpart and is dropped on read and left unset on write.
        /// </summary>
        private static class UserInfoAdapter
        {
            internal static UserInfo GetUserInfoFromRawData(UserInfoRawData raw)
            {
                // Showname comes from FioUser and Phone from Number; the BillFilesSettings list is
                // assigned as is, not rebuilt.
                return new UserInfo
                {
                    ID = raw.Id,
                    Showname = raw.FioUser,
                    Email = raw.Email,
                    Phone = raw.Number,
                    IsEmailConfirmed = raw.EmailChecked,
                    BillFilesSettings = raw.BillFilesSettings
                };
            }

            internal static UserInfoRawData GetUserInfoRaw(UserInfo raw)
            {
                return new UserInfoRawData
                {
                    Id = raw.ID,
                    FioUser = raw.Showname,
                    Email = raw.Email,
                    Number = raw.Phone,
                    EmailChecked = raw.IsEmailConfirmed,
                    BillFilesSettings = raw.BillFilesSettings
                };
            }
        }

        /// <summary>
        /// Wire form of the user settings; the JsonProperty names fix the JSON keys used for
        /// reading and writing.
        /// </summary>
        private class UserInfoRawData
        {
             [JsonProperty("id")]
             public string Id 
             {
                get;
                set;
            }
            [JsonProperty("fioUser")]
            public string FioUser
            {
                get;
                set;
            }
            [JsonProperty("email")]
            public string Email
            {
                get;
                set;
            }
            [JsonProperty("number")]
            public string Number
            {
                get;
                set;
            }
            [JsonProperty("messages")]
            public object Messages 
            {
                get;
                set;
            }
            [JsonProperty("emailChecked")]
            public bool EmailChecked
            { get; set; }

            /// <summary>
            /// Initialised empty so a reply without this member still gives a non-null list.
            /// </summary>
            [JsonProperty("billFilesSettings")]
            public List<UserSettingsValueDto> BillFilesSettings
            { get; set; } = new List<UserSettingsValueDto>();
       }

        public async Task<WebWorkResult> SendEmailConfirmation(UserInfo userInfo)
        {
            // Posts the same profile body as SaveUserInfo, but uses the parser overload, so the
            // HTTP status is not looked at.
            return await ExecutePostRequestAsync(() =>
            {
                var sc = new StringContent(
                    JsonConvert.SerializeObject(UserInfoAdapter.GetUserInfoRaw(userInfo), Default),
                    Encoding.UTF8, "application/json");
                return CreatePostRequest("/rest/sendEmailConfirmation", sc);
            }, (content) => 
            {
                // Any body that parses yields Success true with MessageToken taken from the
                // reply's message; a parse error or an exception is turned into Status -1 by the
                // base.
                var result = Deserialize<EmailTimerRaw>(content, Default);
                return new WebWorkResult { MessageToken = result.message, Success = true };
            });
        }

        /// <summary>
        /// Reply of the confirmation request; JSON keys match the lower-case public fields.
        /// </summary>
        public class EmailTimerRaw
        {
            public string message;
            public long milliseconds;
        }

        public async Task<List<NotificationSetting>> GetUserNotificationSettings()
        {
            // On failure the base returns a fallback object, so callers get an empty list rather
            // than an exception.
            return await ExecuteRequestAsync(
                () =>
                {
                    return CreateGetRequest("/rest/getNotificationRuleEventsUserSettings");
                }, (content) =>
                {
                    return JsonConvert.DeserializeObject<List<NotificationSetting>>(content, Default);
                }, true);
        }

        public async Task<WebWorkResult> SaveUserNotificationSetting(NotificationSetting notificationSetting)
        {
            // Sends one setting as a JSON object to the single-setting endpoint.
            return await ExecutePostRequestAsync(() =>
            {
                var sc = new StringContent(
                    JsonConvert.SerializeObject(notificationSetting, Default),
                    Encoding.UTF8, "application/json");
                return CreatePostRequest("/rest/postNotificationRuleEventsSettings", sc);
            });
        }

        public async Task<WebWorkResult> SaveUserNotificationSettings(List<NotificationSetting> notificationSettings)
        {
            // Sends the whole list as a JSON array; the path differs from the single-setting one.
            return await ExecutePostRequestAsync(() =>
            {
                var sc = new StringContent(
                    JsonConvert.SerializeObject(notificationSettings, Default),
                    Encoding.UTF8, "application/json");
                return CreatePostRequest("/rest/postNotificationRuleEventSettings", sc);
            });
        }
    }
}
