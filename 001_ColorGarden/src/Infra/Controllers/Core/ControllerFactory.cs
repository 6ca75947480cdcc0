/*
 * Resolves a controller from the most recent Zenject scene context container on each call.
 */
using Zenject;

namespace Infra.Controllers.Core
{
    public class ControllerFactory
    {
        public T Create<T>() where T : ControllerBase
        {
            return SceneContext.LatestContainer.Resolve<T>();
        }
    }
}
