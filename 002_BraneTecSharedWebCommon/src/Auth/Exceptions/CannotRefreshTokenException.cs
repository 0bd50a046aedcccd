/*
 * Exception type with the three standard constructors (none, message, message with inner
 * exception) and no state of its own.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class CannotRefreshTokenException : Exception
    {
        public CannotRefreshTokenException() { }

        public CannotRefreshTokenException(string message)
            : base(message) { }

        public CannotRefreshTokenException(string message, Exception inner)
            : base(message, inner) { }
    }
}
