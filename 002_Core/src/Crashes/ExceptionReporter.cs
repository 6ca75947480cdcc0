/*
 * Forwards each reported exception to ExceptionReporting subscribers; the no-op default handler
 * lets it run with none.
 */
using System;

namespace Core.Crashes
{
    public class ExceptionReporter : IExceptionReporter
    {
        public void ReportException(Exception e)
        {
            ExceptionReporting(e);
        }

        public event Action<Exception> ExceptionReporting = a => { };
    }
}
