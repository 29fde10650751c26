/*
 * Fetches organization news from the REST service: one call returns a page of news items, the
 * other an address of a web page listing the news. Each method hands ExecuteRequestAsync a factory
 * that builds a GET request with query parameters, marked withAuthentication, and a parser that
 * turns the response body into the result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class NewsWebWork : WebWorkBase, INewsWebWork
  {
    public async Task<List<NewsDto>> GetNewsAsync( string organizationAlias, int offset, int limit )
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getNews", new Dictionary<string, string>
        {
          { "organizationAlias", organizationAlias },
          { "offset", offset.ToString() },
          { "limit", limit.ToString() }
        } ),
        ( content ) =>
        {
          PagedListWrapper<NewsDto> letters = JsonConvert.DeserializeObject<PagedListWrapper<NewsDto>>( content, Default );

          return letters.List;
        },
        withAuthentication: true );
    }

    public async Task<string> GetNewsListUrl( string organizationAlias )
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getNewsHtmlPageUrl", new Dictionary<string, string>
        {
          { "organizationAlias", organizationAlias }
        } ),
        ( content ) =>
        {

          // The body is returned unparsed, so the reply text itself is taken as the URL.
          return content;

        },
        withAuthentication: true );
    }

    

  }
}
