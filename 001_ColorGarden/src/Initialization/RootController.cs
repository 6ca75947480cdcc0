/*
 * Runs startup as a chain of awaited child controllers: initialize, sign in, terms acceptance,
 * load. StopToken is checked before each later step, so a stopped root starts nothing further.
 * Only a completed load starts the game root controller, which is handed the load result.
 */
using System.Threading.Tasks;
using ColorGarden.Load;
using Infra.Controllers.Core;
using XLog;

namespace ColorGarden.Initialization
{
    public class RootController : ControllerBase
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RootController");

        public RootController (ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }
        
        protected override async void OnStart()
        {
            await Initialize();
        }

        private async Task Initialize()
        {
            await this.CreateAndAddController<InitializeController, ControllerResultBase>();
            if (StopToken.IsCancellationRequested) { return; }
            var authResult = await this.CreateAndAddController<AuthController, AuthResult>();
            // Success is read only when the auth completed, so an unfinished auth never has its
            // Result touched; the outcome is logged but never stops the flow.
            Log.Info($"auth result: completed {authResult.IsCompleted}, success {authResult.IsCompleted && authResult.Result.Success}");

            if (StopToken.IsCancellationRequested) { return; }
            var acceptTermsResult = await this.CreateAndAddController<TermsPopupController, bool>();
            // A cancelled or declined terms step ends startup here, before any loading.
            if (acceptTermsResult.IsCancelled || !acceptTermsResult.Result) { return; }

            if (StopToken.IsCancellationRequested) { return; }
            var loadResult = await this.CreateAndAddController<LoadController, LoadResult>();
            if (loadResult.IsCompleted && !StopToken.IsCancellationRequested) ProcessLoadResult(loadResult.Result);
        }

        private void ProcessLoadResult(LoadResult loadResult)
        {
            CreateAndStart<GameRootController>(loadResult);
        }

        protected override void OnStop()
        {
        }
    }
}
