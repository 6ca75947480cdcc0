/*
 * Starts a result-producing child and returns a task for its Finished outcome, built by
 * TaskUtils.FromEvent from add and remove handlers. The subscription is made in the beforeStart
 * hook, so a child that completes during its own start is still seen. finished is assigned inside
 * that synchronous callback before it is returned.
 */
using System.Threading.Tasks;
using Core;
using Core.Utils;

namespace Infra.Controllers.Core
{
    public static class ControllerExtensions
    {
        public static Task<IOperationResult<TResult>> CreateAndAddController<TController, TResult>(this ControllerBase parent, object arg = null)
            where TController : ControllerWithResultBase<TResult>
        {
            Task<IOperationResult<TResult>> finished = null;
            parent.CreateAndStart<TController>(arg, controller => finished = TaskUtils.FromEvent<IOperationResult<TResult>>(handler => controller.Finished += handler, handler => controller.Finished -= handler));
            return finished;
        }
    }
}
