/*
 * Response body with one message string that defaults to empty, not null.
 */
namespace BraneTec.Shared.Web.Common.Auth.Contracts
{
    public class RevokeRefreshTokenResponseContract
    {
        public string message { get; set; } = string.Empty;
    }
}
