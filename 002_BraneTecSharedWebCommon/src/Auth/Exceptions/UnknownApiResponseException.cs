/*
 * Exception type with empty, message and message-plus-inner constructors, each handing its
 * arguments to the base class unchanged.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class UnknownApiResponseException : Exception
    {
        public UnknownApiResponseException() { }

        public UnknownApiResponseException(string message)
            : base(message) { }

        public UnknownApiResponseException(string message, Exception inner)
            : base(message, inner) { }
    }
}
