/*
 * Signals that no usable reply arrived, optionally wrapping the transport exception;
 * RepeatRequestConveyorStep retries on it.
 */
using System;
using Core;

namespace ApiCommunication.Exceptions
{
    public class InvalidResponseException : AppException
    {
        public InvalidResponseException(string message) : base(message, null)
        {
        }

        public InvalidResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
