using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Services;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth
{
    /// <summary>
    /// Implementations must return a LoginResult for expected failures rather than throwing.
    /// </summary>
    public interface IAuthWebWork
    {
        Task<LoginResult> DemoLogin();
        Task<LoginResult> Login(string username, string password, string organizationName);
    }

    public enum LoginStatus
    {
        InternalServerError,
        Unauthorized,
        LoginSuccessfully,
        NetworkError,
        GeneralError,
        LoginOrPasswordWrong,
        ValidationFailed
    }

    /// <summary>
    /// Authenticator is non-null only when Status is LoginSuccessfully.
    /// </summary>
    public class LoginResult
    {
        public LoginStatus Status { get; set; }
        public IAuthenticator Authenticator { get; set; }
        public string ErrorMessage { get; set; }
    }
}
