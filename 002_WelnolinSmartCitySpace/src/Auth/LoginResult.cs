/*
 * Carries a login attempt's status, error text and authenticator. ToString shows, for example,
 * "[LoginSuccessfully; Error: ; Auth: presented]".
 */
using Welnolin.SmartCitySpace.Auth.v2;

namespace Welnolin.SmartCitySpace.Auth
{
    public sealed class LoginResult
    {
        public LoginStatus      Status;
        public string           ErrorMessage;
        public IAuthenticator   Authenticator;

        public override string ToString()
            => $"[{Status.ToString()}; Error: {ErrorMessage}; Auth: {(Authenticator == null ? "null" : "presented")}]";
    }
}
