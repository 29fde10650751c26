/*
 * Poll calls: page polls by offset and limit, fetch one poll by a long id, submit a poll, register
 * that a poll was viewed, and fetch a poll's statistics DTO.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IPollWebWork
    {
        Task<List<Poll>> GetPollsAsync(int offset, int limit);
        Task<Poll> GetPollAsync(long pollId);
        Task<WebWorkResult> PostPollAsync(Poll selectedPoll);
        Task<WebWorkResult> RegisterPollViewAsync(Poll selectedPoll);
        Task<PollStatisticsDto> GetPollStatisticsAsync(Poll selectedPoll);
    }
}
