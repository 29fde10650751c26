/*
 * Contract for authenticating outgoing HTTP request headers, storing and restoring login state,
 * signing out, and exposing the current user ID.
 */
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth
{
    public interface IAuthenticator
    {
        bool Authenticate(HttpRequestHeaders httpHeaders);

        Task<bool> Store();

        Task<bool> Restore();

        Task SignOut();

        string UserID { get; }
    }
}
