namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Thrown for rejected credentials and, on login, for lockout responses too.
    /// </summary>
    public class IncorrectPasswordException : Exception
    {
        public IncorrectPasswordException() { }

        public IncorrectPasswordException(string message)
            : base(message) { }

        public IncorrectPasswordException(string message, Exception inner)
            : base(message, inner) { }
    }
}
