/*
 * Controller that ends with a value, reported through Finished once it stops.
 */
using System;
using Core;

namespace Infra.Controllers.Core
{
    public abstract class ControllerWithResultBase<T> : ControllerBase
    {
        private OperationResult<T> _result;

        protected ControllerWithResultBase(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }

        internal event Action<IOperationResult<T>> Finished;

        protected void Complete(T result)
        {
            // Only a running controller records a result, so any Complete after the first is
            // ignored.
            if (!IsRunning)
                return;

            _result = new OperationResult<T>(result);
            Stop();
        }

        internal override void OnStopped()
        {
            // Stopping without Complete, for example through a parent's Stop, reports a cancelled
            // OperationResult whose IsCompleted is false.
            Finished?.Invoke(_result ?? new OperationResult<T>());
        }
    }

    /// <summary>
    /// Non-generic variant whose result type is ControllerResultBase.
    /// </summary>
    public abstract class ControllerWithResultBase : ControllerWithResultBase<ControllerResultBase>
    {
        protected ControllerWithResultBase(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }
    }
}
