/*
 * Copies the configured level into LogManager.Default's configuration when Initialize is called.
 */
using XLog;

namespace Infra.Logging
{
    public class LoggingInitializer
    {
        private readonly LoggerConfiguration _configuration;

        public LoggingInitializer(LoggerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void Initialize(LogGroups logGroups)
        {
            LogManager.Default.Config.Level = _configuration.Level;
        }
    }
}
