namespace BraneTec.IdentityServer.Web.Auth.Exceptions
{
    /// <summary>
    /// Thrown for status codes or bodies that the client does not handle.
    /// </summary>
    public class UnknownApiResponseException : Exception
    {
        public UnknownApiResponseException() { }

        public UnknownApiResponseException(string message)
            : base(message) { }

        public UnknownApiResponseException(string message, Exception inner)
            : base(message, inner) { }
    }
}
