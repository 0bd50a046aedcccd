namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Signals that required identity server options are not configured.
    /// </summary>
    public class MissingOptionsException : Exception
    {
        public MissingOptionsException() { }

        public MissingOptionsException(string message)
            : base(message) { }

        public MissingOptionsException(string message, Exception inner)
            : base(message, inner) { }
    }
}
