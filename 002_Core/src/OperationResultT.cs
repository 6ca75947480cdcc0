/*
 * Outcome that carries a value when completed.
 */
namespace Core
{
    public class OperationResult<T> : OperationResult, IOperationResult<T>
    {
        /// <summary>
        /// The parameterless form is a cancelled result with a default Result; passing a value
        /// marks the result completed.
        /// </summary>
        public OperationResult() : base(false)
        {
        }

        public OperationResult(T result) : base(true)
        {
            Result = result;
        }

        public T Result { get; }
    }
}
