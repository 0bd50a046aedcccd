namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Thrown when a refresh token is rejected by the server or has expired locally.
    /// </summary>
    public class IncorrectRefreshTokenException : Exception
    {
        public IncorrectRefreshTokenException() { }

        public IncorrectRefreshTokenException(string message)
            : base(message) { }

        public IncorrectRefreshTokenException(string message, Exception inner)
            : base(message, inner) { }
    }
}
