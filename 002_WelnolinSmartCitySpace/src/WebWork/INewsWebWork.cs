/*
 * Pages raw news DTOs for an organization alias, and separately resolves a news list URL string
 * for that alias.
 */
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface INewsWebWork
    {
        Task<List<NewsDto>> GetNewsAsync(string organizationAlias, int offset, int limit);
        Task<string> GetNewsListUrl(string organizationAlias);
    }
}
