/*
 * Carries the message from a rejected password change; it starts empty, not null.
 */
using System.Net.Http.Json;

namespace BraneTec.IdentityServer.Web.Auth.Contracts
{
    public class InvalidPasswordChangeResponseContract
    {
        public string message { get; set; } = string.Empty;
    }
}
