/*
 * Serializable logger settings; Level defaults to Debug.
 */
using System;
using XLog;

namespace Infra.Logging
{
    [Serializable]
    public class LoggerConfiguration
    {
        public LogLevel Level = LogLevel.Debug;
    }
}
