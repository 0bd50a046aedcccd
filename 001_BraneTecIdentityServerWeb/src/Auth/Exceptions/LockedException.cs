namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Thrown when a forgotten-password request receives a bad-request response.
    /// </summary>
    public class LockedException : Exception
    {
        public LockedException() { }

        public LockedException(string message)
            : base(message) { }

        public LockedException(string message, Exception inner)
            : base(message, inner) { }
    }
}
