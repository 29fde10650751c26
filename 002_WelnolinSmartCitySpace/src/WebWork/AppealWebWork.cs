/*
 * Reads and writes citizen appeals and their message threads. Reads are GET requests whose JSON is
 * turned into models by a set of ConvertFromRaw overloads, which the compiler picks by argument
 * type. Writes are multipart POSTs sent through ExecutePostRequestAsync, each with a JSON part
 * describing the appeal or message and zero or more file parts streamed from local paths. Each
 * request is built inside a lambda that the base class invokes, so the files are opened only when
 * that lambda runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class AppealWebWork : WebWorkBase, IAppealWebWork
    {
        /// <summary>
        /// Sends accountId, offset and limit under their parameter names through nameof, reads a
        /// paged wrapper and converts each AppealDto into an Appeal.
        /// </summary>
        public async Task<List<Appeal>> GetAppealsAsync(string accountId, int offset, int limit)
        {
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getUserAppeals", new Dictionary<string, string>
                {
                    [nameof(accountId)] = accountId,
                    [nameof(offset)] = offset.ToString(),
                    [nameof(limit)] = limit.ToString()
                }), content =>
                {
                    var wrapper = JsonConvert.DeserializeObject<PagedListWrapper<AppealDto>>(content, Default);
                    var result = new List<Appeal>();
                    // An empty List gives an empty result. A null List throws.
                    wrapper.List.ForEach(raw => result.Add(ConvertFromRaw(raw)));
                    return result;
                }, true, false);
        }

        /// <summary>
        /// Copies every field of the appeal DTO one to one onto the Appeal model.
        /// </summary>
        private static Appeal ConvertFromRaw(AppealDto data)
        {
            return new Appeal
            {
                AccountNumber = data.AccountNumber,
                AppealNumber = data.AppealNumber,
                Date = data.Date,
                DisplayNumber = data.DisplayNumber,
                LastAnswerTime = data.LastAnswerTime,
                Message = data.Message,
                Status = data.Status,
                StatusToken = data.StatusToken,
                Subject = data.Subject,
                UncheckedMessageCount = data.UncheckedMessageCount,
                UserAddress = data.UserAddress,
                UserName = data.UserName,
                UserRealtyNumber = data.UserRealtyNumber
            };
        }

        /// <summary>
        /// Readed becomes IsReaded and ReaderMessage becomes IsOutgoingMessage. The attached files
        /// go through the list overload, so Files must not be null.
        /// </summary>
        private static AppealMessage ConvertFromRaw(AppealMessageDto data)
        {
            return new AppealMessage
            {
                CreateDate = data.CreateDate,
                Files = ConvertFromRaw(data.Files),
                FioUser = data.FioUser,
                IsReaded = data.Readed,
                IsOutgoingMessage = data.ReaderMessage,
                Message = data.Message,
                MessageId = data.MessageId,
                ReadDate = data.ReadDate
            };
        }

        /// <summary>
        /// Builds the outgoing post DTO from the user's appeal, putting Message into MessageBody
        /// and keeping the realty and account ids.
        /// </summary>
        private static AppealPostDto ConvertFromRaw(UserAppeal data)
        {
            return new AppealPostDto
            {
                Subject = data.Subject,
                MessageBody = data.Message,
                RealtyId = data.RealtyId,
                AccountId = data.AccountId
            };
        }

        private static Models.FileInfo ConvertFromRaw(FileInfoDto data)
        {
            return new Models.FileInfo
            {
                FileInfoId = data.FileInfoId,
                Name = data.Name,
                Path = data.Path,
                Size = data.Size,
                Type = data.Type
            };
        }

        /// <summary>
        /// Converts each file DTO in order. An empty list gives an empty list, and a null list
        /// throws in the foreach.
        /// </summary>
        private static List<Models.FileInfo> ConvertFromRaw(List<FileInfoDto> data)
        {
            var result = new List<Models.FileInfo>();

            foreach (var item in data)
            {
                result.Add(ConvertFromRaw(item));
            }

            return result;
        }

        /// <summary>
        /// Sends one multipart request with an "appeal" JSON part and, when a local path is given,
        /// one photo part.
        /// </summary>
        public async Task<WebWorkResult> PostUserAppeal(UserAppeal userAppeal, string photoImageSource)
        {
            return await ExecutePostRequestAsync(() =>
                {
                    var request = CreateFilePostRequest("/file-rest/postAppeal", null);
                    var multipartContent = new MultipartFormDataContent();

                    var content = new StringContent(Serialize(ConvertFromRaw(userAppeal)), Encoding.UTF8,
                        JsonContentType);

                    multipartContent.Add(content, "appeal");

                    // A null or empty path sends the appeal without a file part.
                    if (!string.IsNullOrEmpty(photoImageSource))
                    {
                        var filestream = File.OpenRead(photoImageSource);
                        // The file is opened for reading from the local path and streamed under
                        // the form name "files" with the fixed file name upload.jpg. A missing
                        // file throws here, inside the request factory.
                        multipartContent.Add(new StreamContent(filestream), "files", "upload.jpg");
                    }

                    request.Content = multipartContent;
                    return request;
                });
        }

        /// <summary>
        /// Same request as the single-photo overload, but each attachment becomes its own "files"
        /// part named after the attachment.
        /// </summary>
        public async Task<WebWorkResult> PostUserAppeal(UserAppeal userAppeal, List<Applied.AttachmentModel> photoImageSources)
        {
            return await ExecutePostRequestAsync(() =>
            {
                var request = CreateFilePostRequest("/file-rest/postAppeal", null);
                var multipartContent = new MultipartFormDataContent();

                var content = new StringContent(Serialize(ConvertFromRaw(userAppeal)), Encoding.UTF8,
                    JsonContentType);

                multipartContent.Add(content, "appeal");

                // A null or empty attachment list sends only the JSON part.
                if (photoImageSources != null && photoImageSources.Count > 0)
                {
                    foreach (var item in photoImageSources)
                    {
                        var filestream = File.OpenRead(item.Path);
                        // Every part shares the form name "files"; the attachment's Name is used
                        // as the upload file name, and its Path is opened from local storage.
                        multipartContent.Add(new StreamContent(filestream), "files", item.Name);
                    }
                }

                request.Content = multipartContent;
                return request;
            });
        }

        /// <summary>
        /// Posts a message to an existing appeal. The JSON part "appealMessage" carries the
        /// appeal's Id and the text, and at most one file follows.
        /// </summary>
        public async Task<WebWorkResult> PostAppealMessage(Appeal appeal, string message, Applied.AttachmentModel photoImageSource)
        {
            return await ExecutePostRequestAsync(() =>
                {
                    var request = CreateFilePostRequest("/file-rest/postAppealMessageWithFile", null);

                    var post = new AppealMessagePostDto
                    {
                        AppealId = appeal.Id,
                        Message = message
                    };

                    var multipartContent = new MultipartFormDataContent();

                    var content = new StringContent(Serialize(post), Encoding.UTF8, JsonContentType);
                    multipartContent.Add(content, "appealMessage");

                    // The attachment is skipped when it is null or has no path, so a text-only
                    // message is still sent.
                    if (photoImageSource != null && !string.IsNullOrEmpty(photoImageSource.Path))
                    {
                        var filestream = File.OpenRead(photoImageSource.Path);
                        multipartContent.Add(new StreamContent(filestream), "files", photoImageSource.Name);
                    }

                    request.Content = multipartContent;
                    return request;
                });
        }

        /// <summary>
        /// Multi-attachment variant of the message post. The list itself must be non-null, because
        /// the foreach runs without a guard.
        /// </summary>
        public async Task<WebWorkResult> PostAppealMessage(Appeal appeal, string message, List<Applied.AttachmentModel> photoImageSources)
        {
            return await ExecutePostRequestAsync(() =>
            {
                var request = CreateFilePostRequest("/file-rest/postAppealMessageWithFile", null);

                var post = new AppealMessagePostDto
                {
                    AppealId = appeal.Id,
                    Message = message
                };

                var multipartContent = new MultipartFormDataContent();

                var content = new StringContent(Serialize(post), Encoding.UTF8, JsonContentType);
                multipartContent.Add(content, "appealMessage");

                foreach (var item in photoImageSources)
                {
                    // Null entries and entries without a path are skipped one by one, and the
                    // remaining files are each added as a "files" part.
                    if (item != null && !string.IsNullOrEmpty(item.Path))
                    {
                        var filestream = File.OpenRead(item.Path);
                        multipartContent.Add(new StreamContent(filestream), "files", item.Name);
                    }
                }

                request.Content = multipartContent;
                return request;
            });
        }

        public async Task<List<AppealMessage>> GetAppealMessagesAsync(string appealId, int offset, int limit)
        {
            // Only appealId goes into the query string.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getAppealMessages", new Dictionary<string, string>
               {
                   [nameof(appealId)] = appealId
               }), content =>
                {
                    // The response is a wrapper whose AppealMessages list is converted item by
                    // item; a null list throws.
                    var wrapper = JsonConvert.DeserializeObject<AppealMessagesDtoWrapper>(content, Default);
                    var result = new List<AppealMessage>();
                    wrapper.AppealMessages.ForEach(raw => result.Add(ConvertFromRaw(raw)));
                    return result;
                }, true, false);
        }

        public async Task<Appeal> GetAppealAsync(string appealId)
        {
            // Fetches a single appeal by id and converts the DTO with the same mapping that the
            // appeal list uses.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getAppeal", new Dictionary<string, string>
                {
                    [nameof(appealId)] = appealId
                }), content => ConvertFromRaw(JsonConvert.DeserializeObject<AppealDto>(content, Default)), true, false);
        }
    }
}
