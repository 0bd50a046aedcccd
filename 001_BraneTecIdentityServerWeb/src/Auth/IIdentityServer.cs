/*
 * Declares the contract for a client identity service and the token it hands out. Sign-in can
 * start from a password, a refresh token or an existing access token, and each path yields an
 * IIdentityServerToken. Password calls report success as a bool.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Net.Http.Json;
using Microsoft.Extensions.Configuration;

using BraneTec.IdentityServer.Web.Auth.Contracts;

namespace BraneTec.IdentityServer.Web.Auth
{
    public interface IIdentityServer
    {
        /// <summary>
        /// The event passes no arguments, so handlers must read Token or UserData again to see what
        /// changed.
        /// </summary>
        event Action OnChange;
        IdentityServerOptions Options { get; }
        HttpClient Client { get; }
        IdentityServerUserData UserData { get; }
        Task Initialize();
        Task signOut();
        Task<IIdentityServerToken> authenticateWithPassword(string username, string password);
        Task<IIdentityServerToken> authenticateWithRefreshToken(string refreshToken, string loginName = "");
        /// <summary>
        /// Expiry times arrive here as strings, but the token exposes them as DateTime values.
        /// </summary>
        Task<IIdentityServerToken> authenticateWithAccessToken(string accessToken, string refreshToken, string expiresAccess, string expiresRefresh, string loginName = "");
        IIdentityServerToken Token { get; }
        Task<IIdentityServerToken> getToken();
        Task<bool> forgotPasswordForUser(string name);
        Task<bool> changePasswordForUserWithOldPassword(string name, string newPassword, string oldPassword);
        Task<bool> changePasswordForUserWithResetLink(string name, string newPassword, string resetLinkId);
        /// <summary>
        /// The body is a plain string, empty by default, and authorization applies unless
        /// withAuthorization is false.
        /// </summary>
        Task<HttpResponseMessage> request(HttpMethod type, string endpoint, bool withAuthorization = true, string data = "");
        
    }

    public interface IIdentityServerToken
    {
        string AccessToken { get; }
        string RefreshToken { get; }
        DateTime AccessTokenExpires { get; }
        DateTime RefreshTokenExpires { get; }
        bool AccessTokenExpired();
        bool RefreshTokenExpired();


    }
}
