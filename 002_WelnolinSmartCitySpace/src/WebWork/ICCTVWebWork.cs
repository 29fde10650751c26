/*
 * Camera calls per account. Listing is split into fetching raw JSON text and a separate
 * synchronous ParseCCTVListJson step, while the one-call GetCCTVItemsAsync is marked Obsolete. The
 * interface also covers camera URL lookup, favorite toggling and a refresh, with the last two
 * returning WebWorkResult.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface ICCTVWebWork
    {
        [Obsolete]
        Task<List<CCTVItem>> GetCCTVItemsAsync(string account);
        Task<string> GetCCTVItemsJsonContentAsync(string account);
        List<CCTVItem> ParseCCTVListJson(string jsonContent);
        Task <String> GetCCTVURLAsync (String accountId, String cameraId);
        Task<WebWorkResult> ChangeCameraFavoriteStatus(string cameraId, string accountId, bool isFavorite);
        Task<WebWorkResult> RefreshCameras(string account);
    }

}
