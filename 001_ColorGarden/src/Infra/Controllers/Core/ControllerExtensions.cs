using System.Threading.Tasks;
using Core;

namespace Infra.Controllers.Core
{
    public static class ControllerExtensions
    {
        public static Task<IOperationResult<TResult>> CreateAndAddController<TController, TResult>(this ControllerBase parent, object arg = null)
            where TController : ControllerWithResultBase<TResult>
        {
            var source = new TaskCompletionSource<IOperationResult<TResult>>();
            parent.CreateAndStart<TController>(arg, controller => controller.Finished += result => source.TrySetResult(result));
            return source.Task;
        }
    }
}
