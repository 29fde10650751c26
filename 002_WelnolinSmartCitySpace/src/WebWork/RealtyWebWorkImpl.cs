/*
 * Fetches, adds and removes the user's realties and looks up addresses over the site's REST
 * endpoints. The read calls hand a request factory and a content parser to the base class's
 * ExecuteRequestAsync. Realty lists and single realties are parsed as RealtyRaw and mapped through
 * RealtyDataAdopter. The add and remove calls build their own POST, authenticate its headers, send
 * it with a fresh HttpClient and then broadcast "Realties" via MessagingCenter.
 * ParsePostRealtyResponse reduces their response bodies to a message string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class RealtyWebWorkImpl : WebWorkBase, IRealtyWebWork
    {
        /// <summary>
        /// Uses the info-and-status endpoint, while GetRealties uses getUserRealties; both
        /// responses go through ParseJson.
        /// </summary>
        public async Task<List<Realty>> GetRealtiesWithAccounts()
    	{
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/site/getRealtiesInfoAndStatus"),
                (content) => { return ParseJson(content); }
            );
        }

        public async Task<List<Realty>> GetRealties()
        {
            return await ExecuteRequestAsync(
                 () => CreateGetRequest("/rest/site/getUserRealties"),
                (content) => { return ParseJson(content); }
            );

        }

        /// <summary>
        /// Deserializes with the base class's Default settings and maps each raw entry. Entries the
        /// adapter turns into null are dropped, so the result can be shorter than the JSON array:
        /// for example, three raw items with one unmappable give two realties.
        /// </summary>
        public static List<Realty> ParseJson(string jsonData)
        {
            var parsedData = JsonConvert.DeserializeObject<List<RealtyRaw>>(jsonData, Default);
            var resultData = new List<Realty>();

            foreach (var realtyRaw in parsedData)
            {
                Realty realty = RealtyWebWork.RealtyDataAdopter.GetFromRawData(realtyRaw);
                if (realty == null)
                {
                    continue;
                }
                resultData.Add(realty);
            }
            return resultData;
        }
        public async Task<List<SuitableAddressDto>> GetSuitableAddress(string queryString, string organizationAlias = null)
        {
            // When no alias is passed, the organization alias from ApplicationHostSettings is sent
            // as organizationAlias instead.
            return await ExecuteRequestAsync(
                 () => CreateGetRequest(@"/rest/getSuitableAddress", new Dictionary<string, string>() 
                { { "searchString", queryString }, {"organizationAlias", organizationAlias ?? ApplicationHostSettings.OrganizationNameAlias } }),
                (content) => JsonConvert.DeserializeObject<List<SuitableAddressDto>>(content)
            );
        }

        /// <summary>
        /// Shape of the JSON body the POST endpoints return; only its message field is read.
        /// </summary>
        class Message
        {
            public string message { get; set; }
        }
        
        public async Task<string> RemoveRealtyFromAccount(string realtyId)
        {
            // Authorization is checked before any request is built, and callers get a thrown
            // Exception rather than a result.
            if (!AccountManager.IsAuthorized)
            {
                throw new Exception("Not authorized. Go to login?");
            }
            // The realty id is passed in the request's parameter dictionary under realtyVerCommId.
            var request = CreatePostRequest(@"/rest/site/deleteRealty", null, new Dictionary<string, string>() { { "realtyVerCommId", realtyId } });
            AccountManager.Authenticator.Authenticate(request.Headers);

            using (var client = new HttpClient())
            using (var response = await client.SendAsync(request))
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                // The Realties message is sent after the body is read, whatever the status code.
                MessagingCenter.Send((IRealtyWebWork)this, "Realties");
                
                // Unlike AddRealtyToAccount, the status code is not returned, only the message
                // text or the raw body.
                return ParsePostRealtyResponse(responseBody);
            }
        }
        public async Task<WebWorkResult> AddRealtyToAccount(string addressVerCommonId, string apartmentNumber, string accountNumber)
        {
            if (!AccountManager.IsAuthorized)
            {
                throw new Exception("Not authorized. Go to login?");
            }

            var postDataJson = JsonConvert.SerializeObject(new RealtyPostDto() { AccountNumber = accountNumber, AddressVerCommonId =  addressVerCommonId, ApartmentNumber = apartmentNumber });
            var request = CreateJsonPostRequest(@"/rest/site/postRealty", postDataJson);
            AccountManager.Authenticator.Authenticate(request.Headers);

            using (var client = new HttpClient())
            using (var response = await client.SendAsync(request))
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                MessagingCenter.Send((IRealtyWebWork)this, "Realties");

                var messageInResponseBody = ParsePostRealtyResponse(responseBody);

                // Success and Status come from the HTTP response and MessageToken from the body,
                // so a failing call still carries the server's message.
                return
                    new WebWorkResult()
                    {
                        Success = response.IsSuccessStatusCode,
                        Status = (int)response.StatusCode,
                        MessageToken = messageInResponseBody
                    };
            }
        }

        /// <summary>
        /// Returns the message field of a JSON body. If deserializing throws, or the body
        /// deserializes to null so reading message throws, the raw body is returned instead. A JSON
        /// object without a message field yields null.
        /// </summary>
        private string ParsePostRealtyResponse(string responseBody)
        {
            try
            {
                var message = JsonConvert.DeserializeObject<Message>(responseBody);
                return message.message;
            }
            catch
            {
            }
            return responseBody;
        }

        public async Task<Realty> GetRealty(string realtyId)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest(@"/rest/site/getRealtyInfoAndStatus", new Dictionary<string, string>() { { "realtyId", realtyId } }),
                (content) => {
                    // The adapter's result is returned as is, so this can yield null where
                    // ParseJson would skip the entry.
                    var realty = Deserialize<RealtyRaw>(content);
                    return RealtyWebWork.RealtyDataAdopter.GetFromRawData(realty);
                }
            );
        }    
    }
}
