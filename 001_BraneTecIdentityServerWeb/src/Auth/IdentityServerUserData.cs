/*
 * Profile filled from access-token claims by IdentityServer.setUserData with the given name, name,
 * preferred name, IP address and loginName; the layouts display name.
 */
namespace BraneTec.IdentityServer.Web.Auth
{
    public class IdentityServerUserData
    {
        public string givenName { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string preferredName { get; set; } = string.Empty;
        public string ipAddr { get; set; } = string.Empty;
        public string[] roles { get; set; } = new string[0];
        /// <summary>
        /// Of these fields, setUserData fills only loginName, so the others stay null despite their
        /// non-nullable types.
        /// </summary>
        public string loginName { get; set; } = null!;
        public string nbf { get; set; } = null!;
        public string iss { get; set; } = null!;
        public string scp { get; set; } = null!;
        public string exp { get; set; } = null!;
        public string iat { get; set; } = null!;
        public string sub { get; set; } = null!;
        public override string ToString()
        {
            return this.name;
        }
    }
}
