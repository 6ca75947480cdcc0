/*
 * Wraps a UniformResponse and treats error code 0 as success.
 */
using ApiCommunication.Exceptions;

namespace ApiCommunication.Network
{
    public class ApiResponse<T>
    {
        private readonly UniformResponse<T> _response;

        public ApiResponse(UniformResponse<T> response)
        {
            _response = response;
        }

        public T Data => _response.Data;

        public void EnsureSuccess()
        {
            // Any non-zero code, negative ones included, throws with the server's code and
            // message; Data stays readable without this check.
            if (_response.ErrorCode != 0)
            {
                throw new ApiResponseException(_response.ErrorCode, _response.Message);
            }
        }
    }
}
