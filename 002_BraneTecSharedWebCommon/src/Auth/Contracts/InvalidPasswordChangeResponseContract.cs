/*
 * Response body holding a single message string, empty by default.
 */
namespace BraneTec.Shared.Web.Common.Auth.Contracts
{
    public class InvalidPasswordChangeResponseContract
    {
        public string message { get; set; } = string.Empty;
    }
}
