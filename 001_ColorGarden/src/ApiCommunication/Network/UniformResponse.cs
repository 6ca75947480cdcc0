/*
 * Holds a server reply in common form: payload, error code and message.
 */
namespace ApiCommunication.Network
{
    public class UniformResponse<T>
    {
        /// <summary>
        /// Data stays default here.
        /// </summary>
        public UniformResponse(long errorCode)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// ErrorCode stays 0, which ApiResponse.EnsureSuccess treats as success.
        /// </summary>
        public UniformResponse(T data)
        {
            Data = data;
        }

        public UniformResponse(T data, long errorCode, string message)
        {
            Data = data;
            ErrorCode = errorCode;
            Message = message;
        }

        public T Data { get; }

        public long ErrorCode { get; }

        public string Message { get; }
    }
}
