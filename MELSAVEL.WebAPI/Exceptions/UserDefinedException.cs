/*
 * Public exception offering the standard Exception constructors; WebMelsavelBase.GetRequest throws
 * it when a GET fails, keeping the underlying cause as inner exception.
 */
using System;

namespace MELSAVEL.WebAPI.Exceptions
{
    public class UserDefinedException : Exception
    {
        public UserDefinedException()
        {
        }

        public UserDefinedException(string message) : base(message)
        {
        }

        public UserDefinedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
