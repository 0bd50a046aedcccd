/*
 * Settings for IdentityServer: ServerAddress becomes the HttpClient base address, APIVersion the
 * x-api-version header, and RefreshTokenValidDays the locally set refresh lifetime.
 */
namespace BraneTec.IdentityServer.Web.Auth
{
    public class IdentityServerOptions
    {
        public string ServerAddress { get; set; } = string.Empty;

        public string ResetPasswordLinkCallback { get; set; } = string.Empty;

        public string APIVersion { get; set; } = string.Empty;

        public List<string> AllowedTargets { get; set; } = new List<string>();

        public int RefreshTokenValidDays { get; set; }
    }
}
