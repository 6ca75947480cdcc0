/*
 * Awaits the task to the end, letting its exceptions out first, then throws
 * OperationCanceledException if the token was cancelled in the meantime.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class TaskExtensions
    {
        public static async Task DontReturnIfCancelled(this Task<object> task, CancellationToken cancellationToken)
        {
            await task;
            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
