/*
 * Exception type whose constructors forward an optional message and inner exception to Exception,
 * adding nothing else.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class MissingOptionsException : Exception
    {
        public MissingOptionsException() { }

        public MissingOptionsException(string message)
            : base(message) { }

        public MissingOptionsException(string message, Exception inner)
            : base(message, inner) { }
    }
}
