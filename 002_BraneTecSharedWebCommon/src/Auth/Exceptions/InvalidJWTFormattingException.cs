/*
 * Exception type with no added members; the message and inner exception, when given, go straight
 * to the base Exception.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class InvalidJWTFormattingException : Exception
    {
        public InvalidJWTFormattingException() { }

        public InvalidJWTFormattingException(string message)
            : base(message) { }

        public InvalidJWTFormattingException(string message, Exception inner)
            : base(message, inner) { }
    }
}
