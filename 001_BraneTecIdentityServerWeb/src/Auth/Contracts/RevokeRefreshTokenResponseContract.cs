/*
 * Carries the message from a refresh-token revoke response; it starts empty, not null.
 */
namespace BraneTec.IdentityServer.Web.Auth.Contracts
{
    public class RevokeRefreshTokenResponseContract
    {
        public string message { get; set; } = string.Empty;
    }
}
