/*
 * Talks to the camera endpoints of the video service. It fetches a user's camera list and maps it
 * to CCTVItem models, gets a stream address for one camera, toggles a camera's favorite flag and
 * asks the server to refresh camera access. Each call builds its request inside a requestCreator
 * delegate and hands it to the base class's ExecuteRequestAsync or ExecutePostRequestAsync.
 * Fetching the list is split in two: GetCCTVItemsJsonContentAsync keeps the raw JSON, and
 * ParseCCTVListJson turns it into items later.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class CCTVWebWork : WebWorkBase, ICCTVWebWork
    {
        public async Task<string> GetCCTVItemsJsonContentAsync(string account)
        {
            // Returns the response body unchanged, so callers receive the JSON camera array and
            // decide when to parse it.
            return await ExecuteRequestAsync(
                requestCreator: () =>
                {
                    var dataContent = new StringContent(account, Encoding.UTF8, "text/plain");

                    return CreatePostRequest("/rest/video/forpost/getCameras", dataContent, null);
                },
                resultCreator: content =>
                {
                    return content;
                });
        }

        public List<CCTVItem> ParseCCTVListJson(string jsonContent)
        {
            // The input must be a JSON array, because a body of null deserializes to a null list
            // and the ForEach below would throw. JSON fields that have no CCTVData member are
            // ignored.
            var list = JsonConvert.DeserializeObject<List<CCTVData>>(jsonContent, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
            var result = new List<CCTVItem>();
            list.ForEach(raw => result.Add(ConvertFromRaw(raw)));

            return result;
        }

        [Obsolete]
        public async Task<List<CCTVItem>> GetCCTVItemsAsync(string account)
        {
            return await ExecuteRequestAsync(
                requestCreator: () =>
                {
                    var dataContent = new StringContent(account, Encoding.UTF8, "text/plain");

                    return CreatePostRequest("/rest/video/forpost/getCameras", dataContent, null);
                },
                resultCreator: content =>
                {
                    // Sends the same request as GetCCTVItemsJsonContentAsync, but parses the body
                    // at once, so the raw text is not kept.
                    return ParseCCTVListJson(content);
                });
        }

        public async Task<string> GetCCTVURLAsync(string accountId, string cameraId)
        {
            return await ExecuteRequestAsync(
                requestCreator: () =>
                {
                    var dataContent = new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>
                    {
                        {"accountId", accountId},
                        {"cameraId", cameraId}
                    }), Encoding.UTF8, "application/json");

                    return CreatePostRequest("/rest/video/forpost/getStreamUrlByCameraId", dataContent, null);
                },
                resultCreator: content =>
                {
                    // Removes every double quote, not only the outer pair, so a reply "abc" that
                    // still carries its JSON quotes becomes abc.
                    content = content.Replace("\"", "");
                    return content;
                });
        }

        private static CCTVItem ConvertFromRaw(CCTVData data)
        {
            return new CCTVItem()
            {
                CameraId = data.cameraId,
                CameraName = data.cameraName,
                ImagePreviewUrl = data.urlPreView,
                IsFavorite = data.isFavored
            };
        }

        public async Task<WebWorkResult> ChangeCameraFavoriteStatus(string cameraId, string accountId, bool isFavorite)
        {
            return await ExecutePostRequestAsync(requestCreator: () =>
            {
                // The flag is sent as bool.ToString() text, which is True or False with a capital
                // letter. The camera and account ids travel in the parameter dictionary.
                var dataContent = new StringContent(isFavorite.ToString(), Encoding.UTF8, "application/json");

                return CreatePostRequest("/rest/video/forpost/starCamera2", dataContent, new Dictionary<string, string>
                {
                    {"cameraId", cameraId},
                    {"accountId", accountId}
                });
            });
        }

        public async Task<WebWorkResult> RefreshCameras(string account)
        {
            return await ExecutePostRequestAsync(requestCreator: () =>
            {
                var content = new StringContent(account, Encoding.UTF8, "application/json");

                return CreatePostRequest("/rest/video/forpost/updatePriveleges", content, new Dictionary<string, string>());
            });
        }
    }
}
