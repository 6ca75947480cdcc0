/*
 * Result type that only ties a finished load step to its controller.
 */
using Infra.Controllers.Core;

namespace ColorGarden.Load
{
    public class LoadResult : ControllerResultBase
    {
        public LoadResult(ControllerBase controller) : base(controller)
        {
        }
        
    }
}
