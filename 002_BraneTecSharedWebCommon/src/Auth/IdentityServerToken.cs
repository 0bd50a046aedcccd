/*
 * Holds a token pair and expiry times set once in the constructor; private setters keep them fixed
 * afterwards.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth
{
    public class IdentityServerToken : IIdentityServerToken
    {
        public string AccessToken { get; private set; }

        public string RefreshToken { get; private set; }

        public DateTime AccessTokenExpires { get; private set; }

        public DateTime RefreshTokenExpires { get; private set; }

        public IdentityServerToken(string accessToken, string refreshToken, DateTime accessTokenExpires, DateTime refreshTokenExpires)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            AccessTokenExpires = accessTokenExpires;
            RefreshTokenExpires = refreshTokenExpires;
        }

        public bool AccessTokenExpired()
        {
            // Reports expiry one minute early: for an expiry of 12:00, Now at 11:59:30 gives true
            // and exactly 11:59:00 gives false. Compare ignores DateTimeKind, so the expiry must
            // be in local time.
            return DateTime.Compare(DateTime.Now, AccessTokenExpires.AddMinutes(-1)) > 0;
        }

        public bool RefreshTokenExpired()
        {
            // Uses the same one-minute margin; a default DateTime expiry makes AddMinutes(-1)
            // throw ArgumentOutOfRangeException.
            return DateTime.Compare(DateTime.Now, RefreshTokenExpires.AddMinutes(-1)) > 0;
        }
    }
}
