/*
 * An exception that reports a stack trace supplied by the caller instead of the runtime one,
 * keeping the message and inner exception.
 */
using System;

namespace Core.Crashes
{
    public class AppStackTraceExcension : AppException
    {
        private string currentStackTrace;
        public AppStackTraceExcension(string message, Exception inner, string stackTrace) : base(message, inner)
        {
            currentStackTrace = stackTrace;
        }

        public override string StackTrace => currentStackTrace;
    }
}
