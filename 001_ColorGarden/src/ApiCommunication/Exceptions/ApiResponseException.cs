/*
 * Carries a server error code; with a null message the text becomes, for example, "Server answered
 * error code 42".
 */
using Core;

namespace ApiCommunication.Exceptions
{
    public class ApiResponseException : AppException
    {
        public ApiResponseException(long errorCode, string message) : base(message ?? $"Server answered error code {errorCode}", null)
        {
            ErrorCode = errorCode;
        }

        public long ErrorCode { get; }
    }
}
