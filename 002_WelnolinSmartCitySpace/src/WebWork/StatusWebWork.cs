/*
 * Queries the service status and the current app versions, turning any failure into a default
 * value instead of throwing. A status that reports not working is broadcast as WEBWORK_MAINTENANCE
 * with a message chosen by the current locale. Each method sends one GET with a fresh HttpClient
 * and registers caught exceptions through App.RegisterException.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Xamarin.Forms;
namespace Welnolin.SmartCitySpace.WebWork
{
    public class StatusWebWork : WebWorkBase, IStatusWebWork
    {
        public async Task<StatusData> GetStatusDataAsync()
        {
            // The request is created outside the try, so an exception here is not caught.
            var request = CreateGetRequest("/rest/status");
            try
            {
                using (var client = new HttpClient())
                using (var response = await client.SendAsync(request))
                {
                    string content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        var statusData = JsonConvert.DeserializeObject<StatusData>(content, Default);
                        // Only an explicit false raises the maintenance message; a body that
                        // deserializes to null is returned as null.
                        if (statusData != null &&
                            (statusData.IsWorking == false))
                        {
                            var message = "";
                            // The message dictionary is keyed by the locale's string form; without
                            // a matching entry the broadcast carries an empty string.
                            if (statusData.Message != null && statusData.Message.ContainsKey(Text.Locale.ToString()))
                            {
                                message = statusData.Message[Text.Locale.ToString()];
                            }
                            MessagingCenter.Send(this, "WEBWORK_MAINTENANCE", message);
                        }
                        return statusData;
                    }
                }

            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
            // Reached on a non-success status or an exception, so callers treat an unreachable
            // status endpoint as working.
            return new StatusData() { IsWorking = true };
        }        
        
        
        public async Task<AppVersion> GetAppVersionDataAsync()
        {
            var request = CreateGetRequest("/rest/appversion");
            try
            {
                // Authenticating inside the try means an authentication failure is registered and
                // also ends in the empty default.
                AccountManager.Authenticator.Authenticate(request.Headers);
                using (var client = new HttpClient())
                using (var response = await client.SendAsync(request))
                {
                    string content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<AppVersion>(content, Default);
                    }
                }

            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
            // Empty version strings mark a failed or non-success request.
            return new AppVersion() { androidVersion = "", iosVersion = "" };
        }
    }
}
