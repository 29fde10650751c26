/*
 * Contract for the login, demo login and logout calls; logins return a LoginResult and logout a
 * success flag.
 */
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Services;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth
{
    public interface IAuthWebWork
    {
        Task<LoginResult> DemoLogin();
        Task<LoginResult> Login(string username, string password, string organizationName);

        Task<bool> LogOut();
    }
}
