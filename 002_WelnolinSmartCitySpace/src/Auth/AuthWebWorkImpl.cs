/*
 * Implements login, demo login and logout against the REST backend. Login validates its input, and
 * in offline demo mode returns a mock authenticator without any network call. Otherwise it posts
 * JSON credentials to an organization-specific login URL. DemoLogin posts to a demo endpoint with
 * the platform as a query parameter. Both pass the raw response body to ParseResponseAsync. That
 * method maps error fields to LoginStatus values, sends bodies with a "token" field to the v2
 * token parser and falls back to the v1 basic-credential parser otherwise. The v2 path makes a
 * second request for user info before it reports success.
 */
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Auth.v2;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Auth;

namespace Welnolin.SmartCitySpace.Auth
{
    public class AuthWebWorkImpl : WebWorkBase, IAuthWebWork
    {
        public async Task<bool> LogOut()
        {
            // A separate WebWorkBase instance sends the request, with a null body, and only its
            // Success flag is returned.
            var ww = new WebWorkBase();
            var response = await ww.ExecutePostRequestAsync(() =>
            {
                return ww.CreatePostRequest("/rest/logout", null);
            });
            return await Task.FromResult(response.Success);
        }

        public async Task<LoginResult> Login(string username, string password, string organizationName)
        {
            var result = new LoginResult { Authenticator = null };
            // Whitespace-only credentials fail here without any request. The organization name is
            // not checked.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                result.Status = LoginStatus.ValidationFailed;
                result.ErrorMessage = Text.Get(TT.VALIDATION_FAILED);
                return result;
            }

            // The demo check comes before any request. In demo mode any non-blank credentials
            // succeed with the fixed mock authenticator.
            if (await OfflineDemo.IsDemoWithRandomDelay())
            {
                result.Authenticator = new MockAuthenticator();
                result.Status = LoginStatus.LoginSuccessfully;
                result.ErrorMessage = string.Empty;
                return result;
            }

            var platform = GetCurrentPlatform();
            var loginPayloadValue = new LoginPayload
            {
                username = username,
                password = password,
                applicationType = platform
            };
            var payloadJson = JsonConvert.SerializeObject(loginPayloadValue);

            string content = null;
            try
            {
                #region prapare request content
                // The organization name is a path segment, so "city1" gives
                // ".../rest/city1/login".
                var uri = new Uri($"{ApplicationHostSettings.REST_webaddress}/rest/{organizationName}/login");
                var httpRequestMessage = new HttpRequestMessage()
                {
                    Method = HttpMethod.Post,
                    RequestUri = uri,
                    Content = new StringContent(payloadJson, Encoding.UTF8, "application/json")
                };

                #endregion
                // Only an exception during sending or reading leads to NetworkError. An HTTP error
                // status does not throw here, so its body still goes on to parsing.
                using (var client = new System.Net.Http.HttpClient())
                {
                    var response = await client.SendAsync(httpRequestMessage);
                    content = await response.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                result.Status = LoginStatus.NetworkError;
                result.ErrorMessage = Text.Get(TT.NETWORK_ERROR);
                return result;
            }

            return await ParseResponseAsync(content, organizationName);
        }

        public async Task<LoginResult> DemoLogin()
        {
            var result = new LoginResult { Authenticator = null };
            string content = null;
            try
            {
                var platform = GetCurrentPlatform();
                var queryParams = new Dictionary<string, string>()
                {
                    { "applicationType", platform }
                };
                // The platform name is sent as the applicationType query parameter instead of in a
                // body.
                var uri = BuildUri("/rest/demologin", queryParams);
                var httpRequestMessage = new HttpRequestMessage()
                {
                    Method = HttpMethod.Post,
                    RequestUri = uri
                };

                using (var client = new System.Net.Http.HttpClient())
                {
                    var response = await client.SendAsync(httpRequestMessage);
                    content = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                result.Status = LoginStatus.NetworkError;
                result.ErrorMessage = Text.Get(TT.NETWORK_ERROR);
                return result;
            }

            // No organization is known for a demo login, so the resulting authenticator carries an
            // empty organization.
            return await ParseResponseAsync(content, string.Empty);
        }


        /// <summary>
        /// Checks run in a fixed order: "errorMessage", then "error", then "token". A body with
        /// none of these fields, or one that failed to parse as JSON, is tried as the v1 format. If
        /// that also throws, the raw body becomes the error message.
        /// </summary>
        private async Task<LoginResult> ParseResponseAsync(string responseBody, string organizationName)
        {
            var result = new LoginResult { Authenticator = null };

            try
            {
                var jRoot = JObject.Parse(responseBody);
                if (jRoot.TryGetValue("errorMessage", out var jMessage))
                {
                    var message = jMessage.Value<string>();
                    result.ErrorMessage = message;
                    result.Status = LoginStatus.GeneralError;
                    Console.WriteLine($"errorMessage: {message}");
                    // Only an exact match of this server message becomes LoginOrPasswordWrong with
                    // localized text. Any other message is passed on as the server sent it, with
                    // GeneralError.
                    if (message == "Логин или пароль введены неверно")
                    {
                        result.Status = LoginStatus.LoginOrPasswordWrong;
                        result.ErrorMessage = Text.Get(TT.ERROR_WRONG_PASSWORD_OR_LOGIN);
                    }
                    return result;
                }
                else if (jRoot.TryGetValue("error", out var jError))
                {
                    var error = jError.Value<string>();
                    result.ErrorMessage = error;
                    result.Status = LoginStatus.GeneralError;
                    // The status stays 0 when it is absent or not convertible to an int. Only 500
                    // and 401 refine the result, so any other code stays GeneralError with the
                    // server's error text.
                    var status = 0;
                    if (jRoot.TryGetValue("status", out var jStatus))
                    {
                        try
                        {
                            status = jStatus.Value<int>();
                        }
                        catch (Exception ex)
                        {
                            status = 0;
                        }
                    }

                    if (status == 500)
                    {
                        result.Status = LoginStatus.InternalServerError;
                    }
                    if (status == 401)
                    {
                        result.Status = LoginStatus.Unauthorized;
                    }
                    return result;
                }
                else if (jRoot.TryGetValue("token", out var jToken))
                {
                    // The mere presence of a "token" field, whatever its value, selects the v2
                    // parser.
                    return await ParseLoginV2(result, responseBody, organizationName);
                }
            }
            catch (JsonReaderException)
            {
                result.Status = LoginStatus.GeneralError;
                result.ErrorMessage = Text.Get(TT.DATA_RETRIEVING_ERROR);
            }

            try
            {
                return ParseLoginV1(result, responseBody, organizationName);
            }
            catch (Exception exc)
            {
                return new LoginResult
                {
                    Authenticator = null,
                    ErrorMessage = responseBody,
                    Status = LoginStatus.GeneralError
                };
            }
        }

        /// <summary>
        /// Maps the runtime platform to the applicationType value the server expects. Any platform
        /// other than iOS, Android or UWP is sent as "LK".
        /// </summary>
        private static string GetCurrentPlatform()
        {
            string platform = "LK";
            if (Device.RuntimePlatform == Device.iOS)
            {
                platform = "IOS";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                platform = "ANDROID";
            }
            else if (Device.RuntimePlatform == Device.UWP)
            {
                platform = "UWP";
            }
            return platform;
        }

        /// <summary>
        /// A v1 login succeeds only if the response carries a non-blank login, password and id.
        /// Those values become the BasicAuthenticator's credentials.
        /// </summary>
        private static LoginResult ParseLoginV1(LoginResult result, string responseBody, string organizationName)
        {
            var loginRawData = JsonConvert.DeserializeObject<LoginRawData>(responseBody, new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            });

            var auth = LoginDataAdapter.GetAuthByLoginRawData(loginRawData, organizationName);
            if (string.IsNullOrWhiteSpace(loginRawData.login) || string.IsNullOrWhiteSpace(loginRawData.password)
                    || string.IsNullOrWhiteSpace(loginRawData.id) || auth == null)
            {
                result.Status = LoginStatus.GeneralError;
                result.ErrorMessage = Text.Get(TT.DATA_RETRIEVING_ERROR);
                result.Authenticator = null;
            }
            else
            {
                result.Authenticator = auth;
                result.Status = LoginStatus.LoginSuccessfully;
                result.ErrorMessage = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// A v2 login needs a non-blank token. The authenticator starts with no user id, and the
        /// user id is filled in from a user-info request made with that same authenticator.
        /// </summary>
        private static async Task<LoginResult> ParseLoginV2(LoginResult result, string responseBody, string organizationName)
        {
            var loginRawData = JsonConvert.DeserializeObject<Login2RawData>(responseBody, new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
            var auth = LoginDataAdapter.GetAuthByLoginRawData(loginRawData, organizationName);
            if (string.IsNullOrWhiteSpace(loginRawData.Token) || auth == null)
            {
                result.Status = LoginStatus.GeneralError;
                result.ErrorMessage = Text.Get(TT.DATA_RETRIEVING_ERROR);
                result.Authenticator = null;
            }
            else
            {
                UserInfo userInfo;
                try
                {
                    userInfo = await DependencyService.Get<IUserWebWorks>().GetUserInfoByAuth(auth);
                }
                catch (HttpRequestException)
                {
                    // No answer to the user-info request is a network failure, as for the login
                    // request itself.
                    result.Status = LoginStatus.NetworkError;
                    result.ErrorMessage = Text.Get(TT.NETWORK_ERROR);
                    return result;
                }
                if (userInfo == null)
                {
                    result.Status = LoginStatus.GeneralError;
                    result.ErrorMessage = Text.Get(TT.DATA_RETRIEVING_ERROR);
                    result.Authenticator = null;
                }
                else
                {
                    // The user info is stored only if none is held yet. Filling the user id here
                    // matters because the v2 authenticator was created without one.
                    AccountManager.SetUserInfoIfNull(userInfo);
                    auth.SetUserIdIfNull(userInfo.ID);
                    result.Authenticator = auth;
                    result.Status = LoginStatus.LoginSuccessfully;
                    result.ErrorMessage = string.Empty;
                }
            }
            return result;
        }


        /// <summary>
        /// The overload is chosen by the raw data type: v1 data builds a BasicAuthenticator, and v2
        /// data builds a TokenAuthenticator without a user id.
        /// </summary>
        private static class LoginDataAdapter
        {
            public static BasicAuthenticator GetAuthByLoginRawData(LoginRawData raw, string organization)
            {
                return new BasicAuthenticator(raw.id ?? "", raw.login, raw.password, organization);
            }

            public static TokenAuthenticator GetAuthByLoginRawData(Login2RawData raw, string organization)
            {
                return new TokenAuthenticator(null, raw.Token, raw.TokenId, organization, raw.Roles);
            }
        }

        public class Login2RawData
        {
            [JsonProperty("tokenId")]
            public string TokenId { get; set; }
            [JsonProperty("roles")]
            public List<string> Roles { get; set; }
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("oldUser")]
            public bool OldUser { get; set; }
        }

        /// <summary>
        /// The lowercase property names match the JSON field names directly, since no JsonProperty
        /// attributes are used.
        /// </summary>
        private class LoginRawData
        {
            public string login { get; set; }
            public string password { get; set; }
            public string id { get; set; }
            public List<string> roles { get; set; }
            public bool oldUser { get; set; }



        }


        /// <summary>
        /// Serialized as-is, so the property names are the JSON keys the login endpoint receives.
        /// </summary>
        private class LoginPayload
        {
            public string username { get; set; }
            public string password { get; set; }
            public string applicationType { get; set; }
        }
    }
}
