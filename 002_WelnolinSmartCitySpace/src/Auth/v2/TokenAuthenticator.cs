/*
 * Authenticates requests with a server-issued token. A "scheme token" string is split into its two
 * parts for the Authorization header, and the token id, roles and organization are kept alongside
 * them. Roles can be queried through ContainsRole. The user id may start as null and be filled in
 * once later. Store persists everything through CredentialsService, with the roles as JSON text,
 * and Restore reloads them only when every key is present.
 */
using Welnolin.SmartCitySpace.Services;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Auth.v2
{
    public class TokenAuthenticator: IAuthenticator, IRoleKeeper
    {
        public string UserID { get; private set; }
        private string Scheme { get; set; }
        private string Token { get; set; }
        public string TokenId { get; private set; }
        private List<string> Roles { get; set; }
        private string Organization { get; set; }

        private DateTime LoginDate { get; set; }


        public TokenAuthenticator() { }

        public TokenAuthenticator(string id, string authtoken, string tokenId, string organization, List<string> roles)
        {
            // The string is split at its first space, so "Bearer abc.def" gives Scheme "Bearer"
            // and Token "abc.def". The string must contain a space, because with none IndexOf
            // returns -1 and Substring(0, -1) throws.
            int separatorIndex = authtoken.IndexOf(' ');
            Scheme = authtoken.Substring(0, separatorIndex);
            Token = authtoken.Substring(separatorIndex + 1);
            TokenId = tokenId;
            UserID = id;
            Organization = organization;
            Roles = roles;
            LoginDate = DateTime.Now;
        }

        /// <summary>
        /// Sets the id only when none is held and returns whether it did, so an existing id is
        /// never overwritten.
        /// </summary>
        public bool SetUserIdIfNull(string userId)
        {
            if (UserID != null)
            {
                return false;
            }

            UserID = userId;
            return true;
        }

        public bool Authenticate(System.Net.Http.Headers.HttpRequestHeaders httpHeaders)
        {
            httpHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(Scheme, Token);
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
            // All six keys must be present. Otherwise false is returned and the current state is
            // left untouched.
            if (!(props.ContainsKey("UserId") && props.ContainsKey("Scheme") && props.ContainsKey("Token")
                && props.ContainsKey("Roles") && props.ContainsKey("TokenId") && props.ContainsKey("Organization")))
            {
                return false;
            }
            UserID = props["UserId"];
            Scheme = props["Scheme"];
            Token = props["Token"];
            TokenId = props["TokenId"];
            // Roles are stored as JSON text and turned back into a list here.
            Roles = JsonConvert.DeserializeObject<List<string>>(props["Roles"]);
            Organization = props["Organization"];
            return true;
        }

        public bool ContainsRole(string role)
        {
            // Null roles, for example after SignOut, make every check return false.
            return Roles?.Contains(role) ?? false;
        }

        public async Task<bool> Store()
        {
            return await CredentialsService.SaveCredentialsToken(UserID, Scheme, Token,
    TokenId, Organization, Roles);
        }

        public async Task SignOut()
        {
            // Deletes the stored credentials and clears every field except LoginDate.
            CredentialsService.DeleteCredentials();
            UserID = null;
            Scheme = null;
            Token = null;
            TokenId = null;
            Organization = null;
            Roles = null;
            await Task.CompletedTask;
        }
    }
}
