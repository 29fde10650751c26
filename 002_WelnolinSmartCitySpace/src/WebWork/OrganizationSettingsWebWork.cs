/*
 * Loads the organization's phone numbers with a GET request marked withAuthentication that carries
 * no query parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class OrganizationSettingsWebWork : WebWorkBase, IOrganizationSettingsWebWork
  {
    ///<inheritDoc cref="IOrganizationSettingsWebWork.GetPhoneNumbers">/> 
    public async Task<List<PhoneNumber>> GetPhoneNumbers()
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest("/rest/getPhoneNumbers",new Dictionary<string, string>() ),
        ( content ) =>
        {
          var list = JsonConvert.DeserializeObject<WebWorkResult<List<PhoneNumber>>>( content, Default );

          // The list arrives inside a WebWorkResult envelope; only its Data is passed on and the
          // envelope's other fields are dropped.
          return list.Data;
        }, 
        withAuthentication: true );
    }

  }
}
