/*
 * Error-code probe for the authentication and registration servers, whose bodies report errors in
 * a "code" field. A nonzero code yields an error response. A zero code returns null, which lets
 * JsonServerCommunicator.ProcessResponse read the body as the expected type. JSON parse failures
 * are rethrown as InvalidResponseException.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;

namespace ColorGarden.Communication.Communicators
{
    public class AuthServerCommunicator : JsonServerCommunicator
    {
        protected override UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            UniformResponse<T> response = null;

            try
            {
                var errorResponse = (AuthErrorResponse) responseDataDelegate.Invoke(typeof(AuthErrorResponse));

                if (errorResponse.code != 0)
                {
                    response = new UniformResponse<T> (errorResponse.code);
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
