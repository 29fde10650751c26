/*
 * Async appeal calls: list an account's appeals with offset and limit paging, fetch a single
 * appeal, and page an appeal's messages by id. New appeals and appeal messages can each be posted
 * with either a single attachment or a list of AttachmentModel. For a new appeal the single
 * attachment is a string; for a message it is an AttachmentModel. Every post returns
 * WebWorkResult.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IAppealWebWork
    {
        Task<List<Appeal>> GetAppealsAsync(string accountId, int offset, int limit);
        Task<Appeal> GetAppealAsync(string appealId);
        Task<WebWorkResult> PostUserAppeal(UserAppeal userAppeal, string photoImageSource);
        Task<WebWorkResult> PostUserAppeal(UserAppeal userAppeal, List< AttachmentModel > photoImageSources);
        Task<WebWorkResult> PostAppealMessage(Appeal appeal, string message, AttachmentModel photoImageSource);
        Task<WebWorkResult> PostAppealMessage(Appeal appeal, string message, List< AttachmentModel > photoImageSources);
        Task<List<AppealMessage>> GetAppealMessagesAsync(string id, int offset, int limit);
    }
}
