/*
 * Error-code probe for the user-data server, whose bodies report errors in a "resultCode" field. A
 * nonzero value yields an error response. Zero returns null, so JsonServerCommunicator reads the
 * body as the expected type. JSON parse failures are rethrown as InvalidResponseException.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;

namespace ColorGarden.Communication.Communicators
{
    public class UserDataServerCommunicator : JsonServerCommunicator
    {
        protected override UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            UniformResponse<T> response = null;

            try
            {
                var errorResponse = (UserDataErrorResponse) responseDataDelegate
                    .Invoke(typeof(UserDataErrorResponse));

                if (errorResponse.resultCode != 0)
                {
                    response = new UniformResponse<T> (errorResponse.resultCode);
                }
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new InvalidResponseException("Response couldn't be deserialized", e);
            }

            return response;
        }
    }
}
