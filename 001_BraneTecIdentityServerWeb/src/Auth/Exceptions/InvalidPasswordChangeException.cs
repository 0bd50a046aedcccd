namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Carries the server's bad-request text from a rejected password change.
    /// </summary>
    public class InvalidPasswordChangeException : Exception
    {
        public InvalidPasswordChangeException() { }

        public InvalidPasswordChangeException(string message)
            : base(message) { }

        public InvalidPasswordChangeException(string message, Exception inner)
            : base(message, inner) { }
    }
}
