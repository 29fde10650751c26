/*
 * Asks the server to start a payment for an account and returns the address to send the user to.
 * The request factory posts a JSON body to the postData endpoint with the organization alias in
 * the query string. The parser reads the reply as a flat string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class PaymentWebWork : WebWorkBase, IPaymentWebWork
  {
    ///<inheritDoc cref="IPaymentWebWork.GetPaymentURL( string account, double sum, string email )">/> 
    public async Task<PaymentResponse> GetPaymentURL( string account, double sum, string email )
    {
      var result = await ExecutePostRequestAsync( 
        () =>
        {
          // All values are sent as strings. sum.ToString() follows the current culture, so a comma
          // decimal such as 12,5 is rewritten as 12.5.
          StringContent content = new StringContent(
            JsonConvert.SerializeObject( new Dictionary<string, string>()
            {
              { "toPay", sum.ToString().Replace( ',', '.' ) },
              { "accountId", account },
              { "ownerEmail", email },
              { "isEmailRequired", "true" },
              { "isFromSite", "false"}
            } ), Encoding.UTF8, "application/json" );

          var url = BuildUri(
            "/rest/postData",
            ApplicationHostSettings.REST_webaddress,
            new Dictionary<string, string>()
            {
                  {"organizationAlias", ApplicationHostSettings.OrganizationNameAlias}
            });

          return new HttpRequestMessage
          {
            Method = HttpMethod.Post,
            RequestUri = url,
            Content = content
          };
        },
        ( content ) =>
        {
          PaymentResponse response = new PaymentResponse();
          var data = JsonConvert.DeserializeObject<Dictionary<string, string>>( content );

          // Success depends only on the redirect_url key. A reply without it gives Success false
          // and a null URL.
          if ( data != null && data.ContainsKey( "redirect_url" ) )
          {
            response.Success = true;
            response.URL = data[ "redirect_url" ];
          }
          else
          {
            response.Success = false;
          }

          return response;
        } );

      // Any other result, null included, becomes a plain failed PaymentResponse, so callers get a
      // non-null object whenever the call returns.
      if( result is PaymentResponse )
      {
        return (PaymentResponse)result;
      }
      else
      {
        return new PaymentResponse() { Success = false };
      }
    }



  }
}
