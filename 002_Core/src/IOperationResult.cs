/*
 * Reports whether an operation was cancelled or completed; the covariant generic form adds a typed
 * Result.
 */
namespace Core
{
    public interface IOperationResult
    {
        bool IsCancelled { get; }

        bool IsCompleted { get; }
    }

    public interface IOperationResult<out T> : IOperationResult
    {
        T Result { get; }
    }
}
