// Stand-in for the RSG promise library: a promise that runs its Done callbacks once it is resolved.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise<PromisedT>
    {
        void Done(Action<PromisedT> onResolved);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private readonly List<Action<PromisedT>> _resolveHandlers = new List<Action<PromisedT>>();
        private bool _isResolved;
        private PromisedT _value;

        /// <summary>
        /// Resolving again overwrites the value here, while RSG's Promise throws once it is no
        /// longer pending.
        /// </summary>
        public void Resolve(PromisedT value)
        {
            _value = value;
            _isResolved = true;
            foreach (var handler in _resolveHandlers)
            {
                handler(value);
            }
            _resolveHandlers.Clear();
        }

        public void Done(Action<PromisedT> onResolved)
        {
            if (_isResolved)
            {
                onResolved(_value);
            }
            else
            {
                _resolveHandlers.Add(onResolved);
            }
        }
    }
}
