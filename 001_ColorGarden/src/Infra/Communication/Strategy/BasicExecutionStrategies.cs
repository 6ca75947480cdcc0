/*
 * Runs an async operation and turns one chosen exception type into a fallback value, logging it at
 * error level.
 */
using System;
using System.Threading.Tasks;
using XLog;

namespace Infra.Communication.Strategy
{
    public class BasicExecutionStrategies : IBasicExecutionStrategies
    {
        /// <summary>
        /// One static logger, named after the class, is shared by all instances.
        /// </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(BasicExecutionStrategies));

        public async Task<T> IgnoreException<TException, T>(Func<Task<T>> funcOfTask, T defaultValue = default, Action<TException> onException = null)
            where TException : Exception
        {
            try
            {
                return await funcOfTask();
            }
            catch (TException e)
            {
                // Only TException and its subclasses reach here; others propagate. Logging comes
                // before the callback, so a throwing callback still leaves the log entry, and the
                // callback's exception then escapes.
                LogError($"IgnoreException {e}");
                onException?.Invoke(e);
                return defaultValue;
            }
        }

        protected void LogError(string message)
        {
            Log.Error(message);
        }
    }
}
