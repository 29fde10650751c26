/*
 * Pages newspapers and videos for an organization alias using offset and limit; both return Media
 * lists.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IMediaWebWork
    {
        Task<List<Media>> GetNewspapersAsync(string organizationAlias, int offset, int limit);
        Task<List<Media>> GetVideosAsync(string organizationAlias, int offset, int limit);
    }
}
