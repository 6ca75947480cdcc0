/*
 * Reads responses wrapped in an envelope: a service block holding an error code, and a data
 * payload. A missing service block counts as error code 0. A success response with a nonzero code
 * keeps both the data and the code. An error response must carry a nonzero code, or an
 * InvalidResponseException is thrown. None of the shared ServerCommunicator instances is of this
 * type.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;

namespace ColorGarden.Communication.Communicators
{
    internal class CommonServerCommunicator : ServerCommunicator
    {
        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (CommonServerResponseDto<T>) responseDataDelegate
                .Invoke(typeof(CommonServerResponseDto<T>));

            var errorCode = response.service?.ErrorCode ?? 0;
            return errorCode != 0
                ? new UniformResponse<T>(response.data, errorCode, null)
                : new UniformResponse<T>(response.data);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (CommonServerErrorResponseDto) responseDataDelegate
                .Invoke(typeof(CommonServerErrorResponseDto));

            var errorCode = response.service?.ErrorCode ?? 0;
            return errorCode != 0
                ? new UniformResponse<T>(errorCode)
                : throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }
    }
}
