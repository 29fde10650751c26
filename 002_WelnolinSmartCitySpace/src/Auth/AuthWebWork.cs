/*
 * Sends login and logout through the IAuthWebWork implementation resolved from Xamarin.Forms'
 * DependencyService, and keeps one shared HttpClient that Test uses to send an authenticated GET
 * for realty info and status.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Xamarin.Forms;
using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Auth.v1;

namespace Welnolin.SmartCitySpace.Auth
{
    public static class AuthWebWork
    {
        private static readonly HttpClient client = new HttpClient();

        public static void Test(IAuthenticator auth)
        {
            if (auth == null) return;

            HttpRequestMessage requestMessage = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{ApplicationHostSettings.REST_webaddress}/rest/site/getRealtiesInfoAndStatus"),
            };

            // The authenticator writes its credentials into the request headers, so this must run
            // before SendAsync.
            auth.Authenticate(requestMessage.Headers);

            var response = client.SendAsync(requestMessage).Result;
            var res = response.Content.ReadAsStringAsync().Result;
        }

        public async static Task<bool> LogOut()
        {
            return await DependencyService.Get<IAuthWebWork>().LogOut();
        }

        /// <summary>
        /// Аутенфицируемся в системе.
        /// Получаем токен, хранящий информацию о пользователе.
        /// </summary>
        /// <param name="username">Имя пользователя / E-Mail / номер телефона</param>
        /// <param name="password">Пароль пользователя. В случае если вход выполняется через телефон - это пустая строка.</param>
        /// <returns></returns>
        public async static Task<LoginResult> Login(string username, string password, string organizationName) 
        {
            // The organization name is passed through unchanged; AccountManager.Login substitutes
            // the configured alias when the caller gives a blank one.
            return await DependencyService.Get<IAuthWebWork>().Login(username, password, organizationName);
        }
    }
}
