/*
 * Plain data holder for user details, with a ToString that returns name.
 */
namespace BraneTec.Shared.Web.Common.Auth
{
    public class IdentityServerUserData
    {
        public string givenName { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string preferredName { get; set; } = string.Empty;
        public string ipAddr { get; set; } = string.Empty;
        /// <summary>
        /// The first five members start as empty strings or an empty array, so they are never null
        /// unless set to null.
        /// </summary>
        public string[] roles { get; set; } = new string[0];
        /// <summary>
        /// loginName and the fields below have no initializer and stay null until assigned.
        /// </summary>
        public string loginName { get; set; }
        public string nbf { get; set; }
        public string iss { get; set; }
        public string scp { get; set; }
        public string exp { get; set; }
        public string iat { get; set; }
        public string sub { get; set; }
        public override string ToString()
        {
            return name;
        }
    }
}
