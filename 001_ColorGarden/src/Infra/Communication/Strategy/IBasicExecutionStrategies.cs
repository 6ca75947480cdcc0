/*
 * Contract for running an async call while swallowing one exception type and returning a default
 * value instead.
 */
using System;
using System.Threading.Tasks;

namespace Infra.Communication.Strategy
{
    public interface IBasicExecutionStrategies
    {
        Task<T> IgnoreException<TException, T>(Func<Task<T>> funcOfTask, T defaultValue = default, Action<TException> onException = null)
            where TException : Exception;
    }
}
