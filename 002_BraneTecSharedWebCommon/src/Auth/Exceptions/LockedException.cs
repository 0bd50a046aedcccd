/*
 * Exception type with the three usual constructors, each forwarding its arguments to the base
 * without extra state.
 */
using System;

namespace BraneTec.Shared.Web.Common.Auth.Exceptions
{
    public class LockedException : Exception
    {
        public LockedException() { }

        public LockedException(string message)
            : base(message) { }

        public LockedException(string message, Exception inner)
            : base(message, inner) { }
    }
}
