/*
 * Base reader for servers that answer with plain JSON. ProcessResponse reads the body twice. The
 * first read is as an error shape, through the ProcessErrorCode hook, which subclasses override
 * for their own error field. Only if that read finds no nonzero code is the body read again as the
 * expected type T. ProcessErrorResponse handles the error path and requires a nonzero errorCode.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;
using XLog;

namespace ColorGarden.Communication.Communicators
{
    public class JsonServerCommunicator : ServerCommunicator
    {
        private static readonly Logger Log =
            LogManager.Default.GetLogger(nameof(JsonServerCommunicator));

        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            // For example, a body whose errorCode is -1104 returns an error response carrying
            // -1104 and is never read as T. A body with errorCode 0 falls through to the typed
            // read.
            var response = ProcessErrorCode<T>(responseDataDelegate);
            if (response != null)
            {
                return response;
            }

            return new UniformResponse<T>((T) responseDataDelegate.Invoke(typeof(T)));
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var errorResponse = (JsonErrorResponse) responseDataDelegate.Invoke(typeof(JsonErrorResponse));

            if (errorResponse.errorCode != 0)
            {
                return new UniformResponse<T>(errorResponse.errorCode);
            }

            // Unlike ProcessErrorCode, this path does not wrap JSON exceptions.
            throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }

        protected virtual UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            UniformResponse<T> response = null;

            try
            {
                var errorResponse = (JsonErrorResponse) responseDataDelegate.Invoke(typeof(JsonErrorResponse));

                if (errorResponse.errorCode != 0)
                {
                    response = new UniformResponse<T>(errorResponse.errorCode);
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
