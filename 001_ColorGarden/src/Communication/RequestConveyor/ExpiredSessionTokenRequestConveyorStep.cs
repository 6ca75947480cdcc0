/*
 * Conveyor step that runs a request and re-authenticates through the login service when a
 * session-bound request fails with one of ResponseErrorCode.AuthErrors; it then rethrows the
 * original exception. For non-auth API errors and for session-less requests it returns the
 * response instead of throwing. SetLoginExecutor must be called before any auth error reaches this
 * step.
 */
using ApiCommunication.API.Infra.Conveyor;
using System.Threading.Tasks;
using ApiCommunication.Network;
using ApiCommunication.Exceptions;
using System;
using Infra.Communication;

namespace ColorGarden.Communication.RequestConveyor
{
    public class ExpiredSessionTokenRequestConveyorStep : IReloginExecutorRequestConveyorStep
    {
        private ILoginService _auth;

        public void SetLoginExecutor(ILoginService auth)
        {
            _auth = auth;
        }

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func,
            RequestExecutionParams reqParams)
        {
            while (true)
            {
                ApiResponse<T> response = null;

                try
                {
                    response = await func();
                    response.EnsureSuccess();

                    return response;
                }
                catch (ApiResponseException exception)
                {
                    if (reqParams.IsSessionLess || !ResponseErrorCode.AuthErrors.Contains(exception.ErrorCode))
                    {
                        // If func itself threw, response is still null, and null is returned.
                        return response;
                    }

                    await _auth.Authenticate();
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
