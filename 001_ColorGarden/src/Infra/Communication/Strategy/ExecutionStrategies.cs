/*
 * Wraps asynchronous operations in retry policies on top of BasicExecutionStrategies.
 * RetryOnException reruns an operation after each caught exception of the given type and falls
 * back to a default value. RetryOnAuthException builds on it and re-authenticates through the
 * injected login service when the error code is an auth error. RetryIfNoInternetWithReconnectPopup
 * retries without a limit and shows a popup while it waits for connectivity.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ColorGarden.Communication;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.Communication.Connection;
using XLog;

namespace Infra.Communication.Strategy
{
    public class ExecutionStrategies : BasicExecutionStrategies, IExecutionStrategies
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ExecutionStrategies");
        private readonly ILoginService _loginService;

        public ExecutionStrategies(ILoginService loginService)
        {
            _loginService = loginService;
        }

        /// <summary>
        /// Runs up to maximumRetries + 1 attempts. With the default of 1, the first failure checks
        /// 0 &lt; 1, which is true, so it retries; the second checks 1 &lt; 1, which is false, so
        /// it stops. Exceptions of other types propagate at once.
        /// </summary>
        public async Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask, Func<TException, Task> funcOnException, T defaultValue, CancellationToken cancellationToken = default(CancellationToken), int maximumRetries = 1) where TException : Exception
        {
            int retryCount = 0;
            TException exception;
            do
            {
                // Checked before every attempt, so cancellation throws instead of returning the
                // default.
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    return await funcOfTask();
                }
                catch (TException te)
                {
                    exception = te;
                    // The handler runs after every failure, including the last one before giving
                    // up.
                    await funcOnException(te);
                }
            } while (retryCount++ < maximumRetries);

            Log.Error($"RetryOnException no more retry {exception}");

            return defaultValue;
        }

        public Task<T> RetryOnAuthException<T, TException>(
            Func<Task<T>> funcOfTask,
            T defaultValue,
            CancellationToken cancellationToken,
            int maximumRetries = 1
        ) where TException : Exception
        {
            // Only API errors whose code is in the auth set trigger re-authentication; other
            // failures of the caught type retry unchanged.
            return RetryOnException<T, TException>(funcOfTask, async (e) =>
            {
                if (e is ApiResponseException apiException && ResponseErrorCode.AuthErrors.Contains(apiException.ErrorCode))
                {
                    await _loginService.Authenticate();
                }
            }, defaultValue, cancellationToken, maximumRetries);
        }
        
        
        public async Task RetryIfNoInternetWithReconnectPopup(Func<Task> funcOfTask, IView popup, CancellationToken token)
        {
            // Only a successful run or an exception that is not a connectivity failure leaves this
            // loop.
            while (true)
            {
                try
                {
                    await funcOfTask();
                    break;
                }
                catch (Exception ex)
                {
                    LogError($"{ex}");

                    if (!ExceptionHelper.IsNoInternet(ex))
                        throw;
                    
                    LogError($"popup.SetActiveAnimated Not satisfied condition");

                    popup.SetActive(true);
                    await ExceptionHelper.WaitForInternet(token);
                    popup.SetActive(false);
                    
                    LogError($"popup.SetActiveAnimated Exit from popup");
                }
            }
        }
    }
}
