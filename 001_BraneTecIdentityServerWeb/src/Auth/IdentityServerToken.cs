/*
 * Fixed token pair with expiry times, created by IdentityServer on every login, refresh and
 * restore from storage.
 */
namespace BraneTec.IdentityServer.Web.Auth
{
    public class IdentityServerToken : IIdentityServerToken
    {
        public string AccessToken
        {
            get;
            private set;
        }

        public string RefreshToken
        {
            get;
            private set;
        }

        public DateTime AccessTokenExpires
        {
            get;
            private set;
        }

        public DateTime RefreshTokenExpires
        {
            get;
            private set;
        }

        public IdentityServerToken(string accessToken, string refreshToken, DateTime accessTokenExpires, DateTime refreshTokenExpires)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            AccessTokenExpires = accessTokenExpires;
            RefreshTokenExpires = refreshTokenExpires;
        }

        /// <summary>
        /// Both checks report expiry one minute early: with an expiry of 10:00, the token counts as
        /// expired from just after 09:59. DateTime.Compare ignores DateTimeKind, so a UTC expiry is
        /// compared against local DateTime.Now as if it were local time.
        /// </summary>
        public bool AccessTokenExpired()
        {
            return DateTime.Compare(DateTime.Now, AccessTokenExpires.AddMinutes(-1)) > 0;
        }

        public bool RefreshTokenExpired()
        {
            return DateTime.Compare(DateTime.Now, RefreshTokenExpires.AddMinutes(-1)) > 0;
        }
    }
}
