namespace BraneTec.Shared.Web.Common.Auth.Contracts
{
    /// <summary>
    /// Body of a successful token refresh; expires is the access token's expiry, read with
    /// DateTime.Parse.
    /// </summary>
    public class AccessTokenResponseContract
    {
        public string access_token { get; set; } = null!;
        public string refresh_token { get; set; } = null!;
        public string expires { get; set; } = null!;
    }
}
