/*
 * Boots the game at most once per process. The first Run sets up logging from the injected
 * configuration and log groups, writes a trace entry, then creates and starts the root controller
 * through the controller factory. Subclasses can override Run or InitializeControllers.
 */
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Logging;

namespace ColorGarden.Initialization
{
    public class GameInitializer : IGameInitializer
    {
        /// <summary>
        /// Static, so the guard is shared by every instance: after any instance runs, Run on every
        /// other instance returns at once.
        /// </summary>
        protected static bool IsRunned { get; set; }
        
        private readonly ControllerFactory _controllerFactory;
        private readonly LoggerConfiguration _loggerConfiguration;
        private readonly LogGroups _logGroups;
        private static readonly XLog.Logger Logger = XLog.LogManager.Default.GetLogger("GameInitializer", null);

        public GameInitializer(LoggerConfiguration loggerConfiguration, ControllerFactory controllerFactory, LogGroups logGroups)
        {
            _controllerFactory = controllerFactory;
            _loggerConfiguration = loggerConfiguration;
            _logGroups = logGroups;
        }

        public virtual void Run()
        {
            if (IsRunned)
                return;

            IsRunned = true;
            // Logging is set up before the first trace call so that the Run entry goes through the
            // configured groups.
            InitializeLogging();
            Logger.Trace(LogGroups.Initialization, "Run");
            InitializeControllers();
        }

        protected virtual void InitializeControllers()
        {
            _controllerFactory.Create<RootController>().Start();
        }

        private void InitializeLogging()
        {
            var initializer = new LoggingInitializer(_loggerConfiguration);
            initializer.Initialize(_logGroups);
        }
    }
}
