/*
 * Exception source; in ExceptionReporter, ReportException raises ExceptionReporting, where
 * SubscribeOnReporter attaches Collect.
 */
using System;

namespace Core.Crashes
{
    public interface IExceptionReporter
    {
        event Action<Exception> ExceptionReporting;

        void ReportException(Exception e);
    }
}
