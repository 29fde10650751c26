using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth
{
    /// <summary>
    /// Server calls for signing in, demo sign-in and signing out.
    /// </summary>
    public interface IAuthWebWork
    {
        Task<bool> LogOut();

        Task<LoginResult> Login(string username, string password, string organizationName);

        Task<LoginResult> DemoLogin();
    }
}
