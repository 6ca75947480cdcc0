/*
 * Retries a request that fails with InvalidResponseException, up to MaxAttempts tries in total,
 * with no pause between tries.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    public class RepeatRequestConveyorStep : IRequestConveyorStep
    {
        private const int MaxAttempts = 3;

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams)
        {
            // Attempts 1 and 2 swallow InvalidResponseException and loop. On attempt 3 the filter
            // is false, so the exception escapes. Any other exception escapes at once.
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return await func();
                }
                catch (InvalidResponseException) when (attempt < MaxAttempts)
                {
                }
            }
        }
    }
}
