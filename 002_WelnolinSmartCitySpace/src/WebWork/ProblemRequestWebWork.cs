/*
 * Wraps the problem-request REST endpoints: lookup lists (problem types, desired hours, closest
 * dates, porches, floors), paged and single request reads, and posts for a new request and for
 * ratings. Every GET passes ExecuteRequestAsync or ExecuteGetRequestAsync a lambda that builds the
 * request, often through CreateGetRequest with a query dictionary, plus a lambda that turns the
 * response body into the result with Deserialize. Every POST passes only a request-building lambda
 * to ExecutePostRequestAsync and gets back a WebWorkResult. The class keeps no fields of its own,
 * so calls need no particular order.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class ProblemRequestWebWork : WebWorkBase, IProblemRequestWebWork
    {
        public async Task<List<ProblemType>> GetProblemTypesAsync()
        {
            return await ExecuteGetRequestAsync(
                "/rest/getProblemTypes",
                content => Deserialize<List<ProblemType>>(content));
        }

        /// <summary>
        /// The date is sent as yyyy-MM-dd, so any time-of-day part of selectedDate does not reach
        /// the server.
        /// </summary>
        public async Task<List<DateTime>> GetDesiredHoursAsync(DateTime selectedDate)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/getDesiredHours", new Dictionary<string, string>
                {
                    ["date"] = selectedDate.ToString("yyyy-MM-dd")
                }),
                content =>
                {
                    // The server answers with date strings. Each one is parsed with
                    // DateTime.TryParse under the current culture, and entries that fail to parse
                    // are dropped without error. The result can therefore be shorter than the
                    // server list, or empty.
                    var dates = Deserialize<List<string>>(content);

                    var res = new List<DateTime>();
                    foreach (var dt in dates)
                    {
                        if (DateTime.TryParse(dt, out DateTime dt2))
                        {
                            res.Add(dt2);
                        }
                    }

                    return res;
                });
        }

        /// <summary>
        /// Takes no parameters and turns the string list into DateTime values the same way
        /// GetDesiredHoursAsync does, skipping entries that do not parse.
        /// </summary>
        public async Task<List<DateTime>> getClosestDates()
        {
            return await ExecuteGetRequestAsync(
                "/rest/getClosestDates",
                content =>
                {
                    var dates = Deserialize<List<string>>(content);

                    var res = new List<DateTime>();
                    foreach (var dt in dates)
                    {
                        if (DateTime.TryParse(dt, out DateTime dt2))
                        {
                            res.Add(dt2);
                        }
                    }
                    return res;
                });
        }

        public async Task<List<Porch>> GetPorchesByRealtyAsync(string realtyId)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/getPorches", new Dictionary<string, string>
                {
                    ["realtyId"] = realtyId,
                }),
                content => Deserialize<List<Porch>>(content));
        }

        public async Task<List<Floor>> GetFloorsByRealtyAndPorchIdAsync(string realtyId, string porchId)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/getFloors", new Dictionary<string, string>()
                {
                    ["realtyId"] = realtyId,
                    ["porchId"] = porchId,
                }),
                content => Deserialize<List<Floor>>(content));
        }

        /// <summary>
        /// Offset and limit are passed through unchanged as query values. The body is read as a
        /// PagedListWrapper, and only its List is returned.
        /// </summary>
        public async Task<List<ProblemRequest>> GetProblemRequestsAsync(string realtyId, int offset, int limit)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/getProblemRequests", new Dictionary<string, string>()
                {
                    ["realtyId"] = realtyId,
                    ["offset"] = offset.ToString(),
                    ["limit"] = limit.ToString()
                }),
                content => Deserialize<PagedListWrapper<ProblemRequest>>(content).List);
        }

        /// <summary>
        /// Builds a multipart form with a "problemRequest" part holding the DTO as JSON. A "files"
        /// part is added only when photoImageSource is non-empty: it streams the file at that path
        /// and always sends it under the name upload.jpg, whatever the file's real type.
        /// </summary>
        public async Task<WebWorkResult> PostUserProblemRequest(UserProblemRequestDto userProblemRequest, string photoImageSource)
        {
            return await ExecutePostRequestAsync(() =>
            {
                // The request is created with no content, because the multipart body is attached
                // further down just before it is returned.
                var request = CreateFilePostRequest("/file-rest/postProblemRequest", null);

                var formContent = new MultipartFormDataContent();

                var userProblemRequestJson = new StringContent(Serialize(userProblemRequest), Encoding.UTF8, JsonContentType);

                formContent.Add(userProblemRequestJson, "problemRequest");

                if (!string.IsNullOrEmpty(photoImageSource))
                {
                    // The file is opened only when the request lambda runs, so a bad path fails at
                    // that point rather than when the method is called.
                    var fs = System.IO.File.OpenRead(photoImageSource);
                    var streamContent = new StreamContent(fs);
                    formContent.Add(streamContent, "files", "upload.jpg");
                }

                request.Content = formContent;

                return request;
            });
        }

        /// <summary>
        /// Copies each field of a UserProblemRequest into a new UserProblemRequestDto, mapping
        /// DesiredDateTime to DesiredDatetime.
        /// </summary>
        private UserProblemRequestDto ConvertFromRaw(UserProblemRequest userProblemRequest)
        {
            return new UserProblemRequestDto()
            {
                AccountId = userProblemRequest.AccountId,
                Comment = userProblemRequest.Comment,
                DesiredDatetime = userProblemRequest.DesiredDateTime,
                Floor = userProblemRequest.Floor,
                Porch = userProblemRequest.Porch,
                Phone = userProblemRequest.Phone,
                ProblemTypeId = userProblemRequest.ProblemTypeId,
                RealtyId = userProblemRequest.RealtyId
            };
        }

        /// <summary>
        /// Sends the rating with no body and only named parameters; the request id goes out under
        /// the key verCommonId.
        /// </summary>
        public async Task<WebWorkResult> PostProblemRequestRating(string problemRequestId, int rating, string comment)
        {
            return await ExecutePostRequestAsync(() =>
            {
                return CreatePostRequest("/rest/rateProblemRequest", content: null, parameters: new Dictionary<string, string>()
                {
                    ["verCommonId"] = problemRequestId,
                    ["rating"] = rating.ToString(),
                    ["comment"] = comment
                });
            });
        }

        /// <summary>
        /// Same call as the three-argument overload, with confirmationToken added as one more
        /// parameter.
        /// </summary>
        public async Task<WebWorkResult> PostProblemRequestRating(string problemRequestId, int rating, string comment, string confirmationToken)
        {
            return await ExecutePostRequestAsync(() =>
            {
                return CreatePostRequest("/rest/rateProblemRequest", content: null, parameters: new Dictionary<string, string>()
                {
                    ["verCommonId"] = problemRequestId,
                    ["rating"] = rating.ToString(),
                    ["comment"] = comment,
                    ["confirmationToken"] = confirmationToken
                });
            });
        }

        /// <summary>
        /// Fetches a single request by id and deserializes the whole body as one ProblemRequest.
        /// </summary>
        public async Task<ProblemRequest> GetProblemRequestAsync(string id)
        {
            return await ExecuteRequestAsync(
                () => CreateGetRequest("/rest/getProblemRequest", new Dictionary<string, string>()
                {
                    ["id"] = id
                }),
                content => Deserialize<ProblemRequest>(content));
        }
    }
}
