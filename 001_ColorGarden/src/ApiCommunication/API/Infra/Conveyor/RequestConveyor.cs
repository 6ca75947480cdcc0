/*
 * Wraps the actual send in the configured steps and returns the payload of a successful reply.
 * Each send calls the body factory afresh. A non-zero server error code becomes
 * ApiResponseException only after all steps have run.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    public class RequestConveyor : IRequestConveyor
    {
        private readonly ApiRequestManager _apiRequestManager;

        public RequestConveyor(ApiRequestManager apiRequestManager)
        {
            _apiRequestManager = apiRequestManager;
        }

        /// <summary>
        /// Assigned by derived classes and must be set before MakeRequest runs; Steps[0] ends up
        /// outermost.
        /// </summary>
        protected IRequestConveyorStep[] Steps { get; set; }

        public async Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> bodyFactory, RequestExecutionParams executionParams, Func<object, string> serializer)
        {
            Func<Task<ApiResponse<T>>> send = () => _apiRequestManager.Send<T>(rpcAddress, bodyFactory(), serializer);
            // Builds from the last step back, so Steps = [A, B] becomes A(B(send)). Copying send
            // into inner gives each lambda the previous link rather than the final one, which
            // would call itself.
            for (var i = Steps.Length - 1; i >= 0; i--)
            {
                var step = Steps[i];
                var inner = send;
                send = () => step.Process(inner, executionParams);
            }

            var response = await send();
            response.EnsureSuccess();
            return response.Data;
        }
    }
}
