/*
 * Base application exception taking a message and an inner exception, which may be null.
 */
using System;

namespace Core
{
    public class AppException : Exception
    {
        public AppException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
