/*
 * Problem request calls: problem types, and DateTime lists of desired hours for a selected date
 * and of the closest dates. It also lists a realty's porches and the floors of a given porch,
 * pages a realty's requests, fetches a single request, and posts a request with one photo source
 * string. A rating is posted with a score and a comment, and an overload adds a
 * confirmationStatusToken.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IProblemRequestWebWork
    {
        Task<List<ProblemType>> GetProblemTypesAsync();

        Task<List<System.DateTime>> GetDesiredHoursAsync(System.DateTime selectedDate);

        Task<List<System.DateTime>> getClosestDates();

        Task<List<Porch>> GetPorchesByRealtyAsync(string realtyId);

        Task<List<Floor>> GetFloorsByRealtyAndPorchIdAsync(string realtyId, string porchId);

        Task<List<ProblemRequest>> GetProblemRequestsAsync(string realtyId, int offset, int limit);

        Task<WebWorkResult> PostUserProblemRequest(UserProblemRequestDto userProblemRequest, string photoImageSource);

        Task<ProblemRequest> GetProblemRequestAsync(string id);

        Task<WebWorkResult> PostProblemRequestRating(string problemRequestId, int rating, string comment);

        Task<WebWorkResult> PostProblemRequestRating(string problemRequestId, int rating, string comment, string confirmationStatusToken);
    }
}
