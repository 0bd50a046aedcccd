/*
 * Exception type carrying only what System.Exception holds: an optional message and an optional
 * inner exception, passed through unchanged.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class InvalidPasswordChangeException : Exception
    {
        public InvalidPasswordChangeException() { }

        public InvalidPasswordChangeException(string message)
            : base(message) { }

        public InvalidPasswordChangeException(string message, Exception inner)
            : base(message, inner) { }
    }
}
