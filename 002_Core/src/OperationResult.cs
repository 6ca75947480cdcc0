/*
 * Completed-or-cancelled outcome, with Completed and Cancelled provided as shared instances.
 */
namespace Core
{
    public class OperationResult : IOperationResult
    {
        public static readonly IOperationResult Completed = new OperationResult(true);
        public static readonly IOperationResult Cancelled = new OperationResult(false);

        protected OperationResult(bool isCompleted)
        {
            IsCompleted = isCompleted;
        }

        /// <summary>
        /// Always the opposite of IsCompleted, so exactly one of the two is true.
        /// </summary>
        public bool IsCancelled => !IsCompleted;

        public bool IsCompleted { get; }
    }
}
