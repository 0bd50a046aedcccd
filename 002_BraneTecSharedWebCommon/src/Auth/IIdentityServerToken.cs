/*
 * Read-only view of an access and refresh token pair, their expiry times, and a check for each.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth
{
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
