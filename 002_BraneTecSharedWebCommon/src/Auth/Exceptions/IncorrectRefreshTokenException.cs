/*
 * Exception type whose constructors only forward an optional message and inner exception to
 * System.Exception, adding no state.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class IncorrectRefreshTokenException : Exception
    {
        public IncorrectRefreshTokenException() { }

        public IncorrectRefreshTokenException(string message)
            : base(message) { }

        public IncorrectRefreshTokenException(string message, Exception inner)
            : base(message, inner) { }
    }
}
