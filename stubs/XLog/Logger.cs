// Stand-in for the XLog logging library: loggers by name that write to the console.
using System;

namespace XLog
{
    /// <summary>
    /// Loggers print one console line per message at or above the shared manager's Config.Level,
    /// with the category in parentheses and any exception on the next line.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error
    }

    public class LogConfig
    {
        public LogLevel Level = LogLevel.Debug;
    }

    public class LogManager
    {
        public static LogManager Default { get; } = new LogManager();

        public LogConfig Config { get; } = new LogConfig();

        public Logger GetLogger(string name, LogConfig config = null)
        {
            return new Logger(this, name);
        }
    }

    public class Logger
    {
        private readonly LogManager _manager;
        private readonly string _name;

        public Logger(LogManager manager, string name)
        {
            _manager = manager;
            _name = name;
        }

        private bool IsEnabled(LogLevel level) => level >= _manager.Config.Level;

        public void Trace(string message) => Write(LogLevel.Trace, null, message, null);
        public void Trace(string category, string message) => Write(LogLevel.Trace, category, message, null);
        public void Debug(string message) => Write(LogLevel.Debug, null, message, null);
        public void Debug(string category, string message) => Write(LogLevel.Debug, category, message, null);
        public void Info(string message) => Write(LogLevel.Info, null, message, null);
        public void Warn(string message, Exception e) => Write(LogLevel.Warn, null, message, e);
        public void Warn(string category, string message, Exception e) => Write(LogLevel.Warn, category, message, e);
        public void Error(string message) => Write(LogLevel.Error, null, message, null);
        public void Error(string message, Exception e) => Write(LogLevel.Error, null, message, e);

        private void Write(LogLevel level, string category, string message, Exception e)
        {
            if (!IsEnabled(level))
                return;
            var line = category == null
                ? $"[{level}] {_name}: {message}"
                : $"[{level}] {_name} ({category}): {message}";
            if (e != null)
                line += Environment.NewLine + e;
            Console.WriteLine(line);
        }
    }
}
