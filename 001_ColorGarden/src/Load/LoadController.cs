/*
 * Runs game start-up as two sequential child steps, first loading user progress and then the game
 * scene. It completes with a LoadResult only if the controller was not stopped in between.
 */
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Load
{
    public class LoadController : ControllerWithResultBase<LoadResult>
    {
        public LoadController(
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {

        }

        protected async override void OnStart()
        {
            await this.CreateAndAddController<LoadUserDataController, ControllerResultBase>();
            // If the controller is stopped during an awaited step, it returns without completing.
            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            await this.CreateAndAddController<LoadSceneController, LoadResult>();
            if (StopToken.IsCancellationRequested)
            {
                return;
            }
            
            Complete(new LoadResult(this));
        }
    }
}
