/*
 * Contract for an identity client that holds options, user data and the current token, raises
 * OnTokenChange, and offers initialize, sign-out, authenticate and HTTP request calls.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace BraneTec.Shared.Web.Common.Auth
{
    public interface IIdentityServer
    {
        event Action OnTokenChange;

        IdentityServerOptions Options { get; }

        IdentityServerUserData UserData { get; }

        IIdentityServerToken Token { get; }

        Task Initialize();
        Task SignOut();
        /// <summary>
        /// Both expiry times come from the caller, and loginName defaults to an empty string.
        /// </summary>
        void Authenticate(string accessToken, string refreshToken, DateTime accessTokenExpires, DateTime refreshTokenExpires, string loginName = "");
        /// <summary>
        /// The caller supplies the HttpClient for each call; authorization defaults to on and the
        /// body to null.
        /// </summary>
        Task<HttpResponseMessage> Request(HttpClient Client, HttpMethod type, string endpoint, bool withAuthorization = true, string data = null);
    }
}
