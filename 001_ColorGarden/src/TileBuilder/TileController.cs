using Infra.Controllers.Core;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Placeholder for collection of controllers related to tile panel
    /// </summary>
    public class TileController : ControllerBase
    {
        public TileController(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }

        protected override void OnStart()
        {
        }
    }
}
