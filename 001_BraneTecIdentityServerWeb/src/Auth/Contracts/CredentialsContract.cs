namespace BraneTec.IdentityServer.Web.Auth.Contracts
{
    /// <summary>
    /// Request body for a sign-in with login name and password.
    /// </summary>
    public class CredentialsContract
    {
        public string username { get; set; } = string.Empty;
        public string password { get; set; } = string.Empty;
    }
}
