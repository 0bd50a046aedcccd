namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Thrown when the access token cannot be read as a JWT with claims.
    /// </summary>
    public class InvalidJWTFormattingException : Exception
    {
        public InvalidJWTFormattingException() { }

        public InvalidJWTFormattingException(string message)
            : base(message) { }

        public InvalidJWTFormattingException(string message, Exception inner)
            : base(message, inner) { }
    }
}
