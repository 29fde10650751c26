/*
 * Login outcomes with explicit integer codes; success is 1000, and each failure kind has its own
 * distinct value.
 */
namespace Welnolin.SmartCitySpace.Auth
{
    public enum LoginStatus
    {
        LoginSuccessfully = 1000,
        LoginOrPasswordWrong = 900,
        Unauthorized = 400,
        ValidationFailed = 401,
        InternalServerError = 405,
        NetworkError = 403,
        GeneralError = 410,
    }
}
