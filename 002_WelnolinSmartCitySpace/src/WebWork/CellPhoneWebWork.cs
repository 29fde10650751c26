/*
 * Runs the phone-number side of registration and password change against the server: registration
 * checks, sending, resending and checking SMS confirmation codes, creating a user and changing a
 * password. Most routes embed ApplicationHostSettings.OrganizationNameAlias in the path; the code
 * check is the exception. Outcomes are read by looking for known Russian phrases in the reply
 * body. When no phrase matches, the SMS calls fall back to parsing a small JSON object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class CellPhoneWebWork : WebWorkBase, ICellPhoneWebWork
    {
        /// <summary>
        /// Mirrors the JSON object the SMS endpoints return when no plain-text phrase matches. Its
        /// two flags choose between the SentPreviusly and NewCodeRequired outcomes below.
        /// </summary>
        private class SendSMSResult
        {
            public string message { get; set; }
            public bool receivingSMS { get; set; }
            public bool newCodeRequired { get; set; }
        }

        [Obsolete]
        public async Task<bool?> IsPhoneUnique(string cellPhoneNumber)
        {
            return await IsPhoneUnique(cellPhoneNumber, ApplicationHostSettings.OrganizationNameAlias);
        }

        [Obsolete]
        public async Task<bool?> IsPhoneUnique(string cellPhoneNumber, string organizationCode)
        {
            var res = await IsRegistered(cellPhoneNumber, organizationCode);
            // A failed call gives null; otherwise free only when the server replied with this
            // exact token, and any other reply reads as taken.
            if (!res.Success)
                return null;
            return res.MessageToken == "NOT_REGISTERED";
        }

        public async Task<WebWorkResult> IsRegistered(string cellPhoneNumber, string organizationCode = null)
        {
            // A null or empty code is replaced by the configured alias, so both IsPhoneUnique
            // overloads and callers passing nothing reach the same organization route.
            if (string.IsNullOrEmpty(organizationCode))
                organizationCode = ApplicationHostSettings.OrganizationNameAlias;

            return await ExecuteRequestAsync(
                requestCreator: () =>
                    CreateGetRequest($"/rest/{organizationCode}/isUserRegistered", new Dictionary<string, string> { { "phoneNumber", cellPhoneNumber } }),
                resultCreator: responseBody => Deserialize<WebWorkResult>(responseBody),
                false, true);
        }

        public async Task<(SendSMSResultStatus status, string message)> SendConfirmationCode(string phoneNumber, bool isPhoneExist)
        {
            try
            {
                var result = await ExecuteRequestAsync(
                    requestCreator: () => CreatePostRequest($"/rest/{ApplicationHostSettings.OrganizationNameAlias}/sendConfirmationCode", null,
                        new Dictionary<string, string> { { "phoneNumber", phoneNumber }, { "isPhoneExist", isPhoneExist.ToString() } }),
                    resultCreator: responseBody =>
                    {
                        // Plain-text replies are checked first because they are not JSON. The sent
                        // phrase maps to Sent and the bad-format phrase maps to ErrorSending, and
                        // both keep the body as the message.
                        if (responseBody.Contains("Код отправлен"))
                            return (SendSMSResultStatus.Sent, responseBody);

                        if (responseBody.Contains("Номер телефона введен в неверном формате"))
                            return (SendSMSResultStatus.ErrorSending, responseBody);

                        try
                        {
                            var res = Newtonsoft.Json.JsonConvert.DeserializeObject<SendSMSResult>(responseBody);
                            // The limit phrase is tested before the flags, so a limit message wins
                            // even when receivingSMS is true. A null message or an unparsable body
                            // throws here, the empty catch swallows it, and the result is
                            // ErrorSending with the raw body.
                            if (res.message.Contains("Вы исчерпали лимит отправлений кода"))
                                return (SendSMSResultStatus.LimitsExceeded, res.message);

                            // receivingSMS true with newCodeRequired false gives SentPreviusly,
                            // both true gives NewCodeRequired, and receivingSMS false falls
                            // through to ErrorSending.
                            if (res.receivingSMS && !res.newCodeRequired)
                                return (SendSMSResultStatus.SentPreviusly, res.message);

                            if (res.receivingSMS && res.newCodeRequired)
                                return (SendSMSResultStatus.NewCodeRequired, res.message);
                        }
                        catch
                        {
                        }
                        return (SendSMSResultStatus.ErrorSending, responseBody);
                    },
                    false, true);
                // No answer gives the fallback (Sent, null); that is a failed send.
                return result.Item2 == null ? (SendSMSResultStatus.ErrorSending, "") : result;
            }
            catch 
            { 
                // Any exception from building or running the request becomes a failed send with an
                // empty message instead of reaching the caller.
                return (SendSMSResultStatus.ErrorSending, "");
            }
        }

        public async Task<(ResendSMSResultStatus status, string message)> ResendConfirmationCode(string phoneNumber)
        {
            var result = await ExecuteRequestAsync(
               requestCreator: () => CreatePostRequest(Localization.Extensions.Format("/rest/{0}/resendConfirmationCode", ApplicationHostSettings.OrganizationNameAlias), null,
                   new Dictionary<string, string> { { "phoneNumber", phoneNumber } }),
               resultCreator: responseBody =>
               {
                   // An empty or whitespace-only body means the resend went through. A null body
                   // skips this test and makes DeserializeObject throw. It then falls to
                   // ErrorResending with a null message, which the check below turns into
                   // ErrorResending with an empty string.
                   if (responseBody?.Trim() == string.Empty)
                       return (ResendSMSResultStatus.Resent, responseBody);

                   try
                   {
                       var res = Newtonsoft.Json.JsonConvert.DeserializeObject<SendSMSResult>(responseBody);
                       // Only these two phrases are recognised. Any other JSON message, like any
                       // parse failure, ends as ErrorResending with the raw body.
                       if (res.message.Contains("Для Вашего номера нет активных кодов"))
                           return (ResendSMSResultStatus.NoResendAvailable, res.message);

                       if (res.message.Contains("На Ваш номер уже отправлен код"))
                           return (ResendSMSResultStatus.AlreadySent, res.message);
                   }
                   catch
                   {
                   }
                   return (ResendSMSResultStatus.ErrorResending, responseBody);
               },
               false, true);
            // No answer gives the fallback (Resent, null); that is a failed resend.
            return result.Item2 == null ? (ResendSMSResultStatus.ErrorResending, "") : result;
        }

        public async Task<(bool success, string message)> CheckConfirmationCode(string phoneNumber, string code)
        {
            return await ExecuteRequestAsync(
                requestCreator: () => CreatePostRequest("/rest/checkConfirmationCode", null, new Dictionary<string, string> { { "code", code }, { "phoneNumber", phoneNumber } }),
                resultCreator: responseBody => (responseBody.Contains("Код подтверждения введен верно"), responseBody),
                false, true);
        }

        private class RegisterNewUserDTO
        {
            public string phone { get; set; }
            public string password { get; set; }
        }

        public async Task<(bool success, string message)> RegisterNewUser(string phone, string password)
        {
            // Unlike the other calls here, this one passes no extra arguments to
            // ExecuteRequestAsync and relies on its defaults.
            return await ExecuteRequestAsync(
                    requestCreator: () =>
                    {
                        // The DTO is serialized to JSON, so its lowercase property names become
                        // the phone and password keys of the request body.
                        var dataContent = CreateJsonPostRequest("/rest/" + ApplicationHostSettings.OrganizationNameAlias + "/registerNewUser",
                            Serialize(
                                new RegisterNewUserDTO
                                {
                                    phone = phone,
                                    password = password
                                }
                            ));
                        return dataContent;
                    },
                    resultCreator: responseBody =>
                    {
                        return (responseBody.Contains("Пользователь успешно зарегистрирован"), responseBody);
                    });
        }

        private sealed class ChangePasswordDto
        {
            public string phone { get; set; }
            public string newPassword { get; set; }
        }
        public async Task<(bool success, string message)> ChangePassword(string phone, string newPassword)
        {
            return await ExecuteRequestAsync(
                requestCreator: () =>
                {
                    var dataContent = CreateJsonPostRequest(Localization.Extensions.Format("/rest/{0}/changePassword", ApplicationHostSettings.OrganizationNameAlias),
                            JsonConvert.SerializeObject(
                                new ChangePasswordDto
                                {
                                    phone = phone,
                                    newPassword = newPassword
                                }
                            ));
                    return dataContent;
                },
                resultCreator: responseBody =>
                {
                    // Success is decided only by the changed-password phrase in the body. Any
                    // other reply, including a server error text, gives false with that text.
                    return !responseBody.Contains("Пароль успешно изменен") ? (false, responseBody) : (true, responseBody);
                },
                false, true);
        }
    }
}
