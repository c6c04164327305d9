/*
 * Exception type visible only inside its assembly, created with or without a message.
 */
using System;

namespace MELSAVEL.WebAPI.Exceptions
{
    class AuthorizationException : Exception
    {
        internal AuthorizationException()
        {
        }

        internal AuthorizationException(string message)
            : base(message)
        {
        }
    }
}
