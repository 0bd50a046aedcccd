namespace BraneTec.Shared.Web.Common.Auth
{
    /// <summary>
    /// Contains options needed for the IdentityServer class.
    /// </summary>
    public class IdentityServerOptions
    {
        /// <summary>
        /// Adres waarop gebruik wordt geauthenticate (redirect).
        /// </summary>
        public string WebsiteAddress { get; set; } = string.Empty;

        /// <summary>
        /// Used as the HttpClient base address and must be an absolute URI, otherwise the
        /// IdentityServer constructor throws.
        /// </summary>
        public string ServerAddress { get; set; } = string.Empty;

        public string APIVersion { get; set; } = string.Empty;

        /// <summary>
        /// Local validity of a refreshed refresh token, in days.
        /// </summary>
        public int RefreshTokenValidDays { get; set; } = 7;
    }
}
