/*
 * Fetches paged lists of media items for an organization from the server. There is one method for
 * newspapers and one for videos, and they differ only in the endpoint path. Both pass
 * WebWorkBase.ExecuteRequestAsync a request builder and a parser, and the parser unwraps the item
 * list from the paged JSON envelope.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class MediaWebWork : WebWorkBase, IMediaWebWork
    {
        public async Task<List<Media>> GetNewspapersAsync(string organizationAlias, int offset, int limit) {
            return await ExecuteRequestAsync(() => {

                // The alias, offset and limit are sent as string parameters; offset and limit are
                // converted with ToString.
                var parameters = new Dictionary<string, string>() {
                    { "organizationAlias", organizationAlias},
                    { "offset", offset.ToString()},
                    { "limit", limit.ToString()},
                };

                return CreateGetRequest("/rest/getNewspapers", parameters);
            }, content => {

                // Deserializes with the base class's Default settings and returns only the
                // wrapper's List, so any other data in the envelope is discarded.
                return JsonConvert.DeserializeObject<PagedListWrapper<Media>>(content, Default).List;
            }, true, false);
        }

        /// <summary>
        /// Identical to GetNewspapersAsync except for the endpoint path.
        /// </summary>
        public async Task<List<Media>> GetVideosAsync(string organizationAlias, int offset, int limit) {
            return await ExecuteRequestAsync(() => {

                var parameters = new Dictionary<string, string>() {
                    { "organizationAlias", organizationAlias},
                    { "offset", offset.ToString()},
                    { "limit", limit.ToString()},
                };

                return CreateGetRequest("/rest/getVideos", parameters);
            }, content => {

                return JsonConvert.DeserializeObject<PagedListWrapper<Media>>(content, Default).List;
            }, true, false);
        }
    }
}
