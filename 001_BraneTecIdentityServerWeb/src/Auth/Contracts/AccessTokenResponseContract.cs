namespace BraneTec.IdentityServer.Web.Auth.Contracts
{
    /// <summary>
    /// Body of a successful sign-in or token refresh; expires is the access token's expiry, read
    /// with DateTime.Parse.
    /// </summary>
    public class AccessTokenResponseContract
    {
        public string access_token { get; set; } = null!;
        public string refresh_token { get; set; } = null!;
        public string expires { get; set; } = null!;
    }
}
