/*
 * Exception type that adds no fields; its constructors pass an optional message and inner
 * exception to the base.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class ExpiredTokenException : Exception
    {
        public ExpiredTokenException() { }

        public ExpiredTokenException(string message)
            : base(message) { }

        public ExpiredTokenException(string message, Exception inner)
            : base(message, inner) { }
    }
}
