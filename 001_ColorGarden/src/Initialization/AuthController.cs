/*
 * Runs a single authentication attempt as a controller and completes with its outcome. OnStart
 * awaits the login service's Authenticate call, passed through the strategies' IgnoreException
 * with AppException as its type and false as its value argument. It then wraps the resulting bool
 * in an AuthResult.
 */
using Core;
using Core.Utils;
using Infra.Communication;
using Infra.Communication.Strategy;
using Infra.Controllers.Core;

namespace ColorGarden.Initialization
{
    public class AuthController : ControllerWithResultBase<AuthResult>
    {
        private readonly ILoginService _loginService;

        private readonly IExecutionStrategies _executionStrategies;

        public AuthController(ILoginService loginService,
            IExecutionStrategies executionStrategies, ControllerFactory controllerFactory) : base(
            controllerFactory)
        {
            _loginService = loginService;
            _executionStrategies = executionStrategies;
        }

        protected override async void OnStart()
        {
            var isAuthenticated = await Exec
                .AsyncBlock(() => _loginService.Authenticate())
                .With(func => _executionStrategies.IgnoreException<AppException, bool>(func, false, null))
                .Build();
            // If the stop token fired during the await, the method returns without calling
            // Complete, so no result is reported after the controller was stopped.
            if (StopToken.IsCancellationRequested)
                return;
            Complete(new AuthResult(isAuthenticated));
        }
    }

    public class AuthResult
    {
        public bool Success { get; }

        public AuthResult(bool success)
        {
            Success = success;
        }
    }
}
