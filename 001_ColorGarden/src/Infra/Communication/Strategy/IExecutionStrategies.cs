/*
 * Extends the basic execution strategies with retry wrappers that take the asynchronous work as a
 * delegate plus a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Infra.Communication.Strategy
{
    public interface IExecutionStrategies : IBasicExecutionStrategies
    {
        Task RetryIfNoInternetWithReconnectPopup(Func<Task> funcOfTask, IView popup, CancellationToken token);

        /// <summary>
        /// Adds an async TException handler, a default value and maximumRetries, which defaults to
        /// one.
        /// </summary>
        Task<T> RetryOnException<T, TException>(
            Func<Task<T>> funcOfTask,
            Func<TException, Task> funcOnException,
            T defaultValue,
            CancellationToken cancellationToken,
            int maximumRetries = 1
        )
            where TException : Exception;

        /// <summary>
        /// Unlike RetryOnException, it takes no handler and lets every other argument default.
        /// </summary>
        Task<T> RetryOnAuthException<T, TException>(
            Func<Task<T>> funcOfTask,
            T defaultValue = default,
            CancellationToken cancellationToken = default,
            int maximumRetries = 1
        )
            where TException : Exception;
    }
}
