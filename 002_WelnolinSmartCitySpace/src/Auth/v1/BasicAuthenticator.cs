/*
 * Authenticates requests with a stored login and password. It sets a Basic Authorization header
 * and an organizationAlias header on each request. Store saves the user id, login, password and
 * organization through CredentialsService, Restore reloads them and SignOut deletes them and
 * clears the fields.
 */
using Welnolin.SmartCitySpace.Services;

using System;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth.v1
{
    public class BasicAuthenticator: IAuthenticator
    {
        public string UserID { get; private set; }
        private string Login { get; set; }
        private string Password { get; set; }
        private string Organization { get; set; }

        private DateTime LoginDate { get; set; }


        public BasicAuthenticator() { }
        public BasicAuthenticator(string id, string login, string password, string organization)
        {
            UserID = id;
            Login = login;
            Password = password;
            Organization = organization;
            LoginDate = DateTime.Now;
        }

        public bool Authenticate(System.Net.Http.Headers.HttpRequestHeaders httpHeaders)
        {
            // The header value is the "login:password" pair passed through Base64Encode.
            // TryAddWithoutValidation skips header validation, and its result is ignored, so the
            // method reports true in every case.
            httpHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", $"{Login}:{Password}".Base64Encode());
            httpHeaders.TryAddWithoutValidation("organizationAlias", Organization);
            return true;
        }
        public async Task<bool> Restore()
        {
            var props = await CredentialsService.GetProperties();
            if (props == null)
            {
                return false;
            }
            // Unlike TokenAuthenticator.Restore, these keys are read without checking that they
            // exist first.
            UserID = props["UserId"];
            Login = props["Login"];
            Password = props["Password"];
            Organization = props["Organization"];
            return true;
        }

        public async Task<bool> Store()
        {
            return await CredentialsService.SaveCredentials(UserID, Login, Password, Organization);
        }

        public async Task SignOut()
        {
            // Stored credentials are deleted and the in-memory fields cleared. LoginDate is left
            // as it was.
            CredentialsService.DeleteCredentials();
            UserID = null;
            Login = null;
            Password = null;
            Organization = null;
            await Task.CompletedTask;
        }
    }
}
