/*
 * Composes an async block from wrapper functions.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils
{
    public class AsyncBlockBuilder<T>
    {
        private readonly Func<Task<T>> _block;

        public AsyncBlockBuilder(Func<Task<T>> block)
        {
            _block = block;
        }

        /// <summary>
        /// Returns a new builder and leaves this one unchanged. Later wrappers sit outside earlier
        /// ones, so b.With(w1).With(w2) runs w2, which receives the w1-wrapped block.
        /// </summary>
        public AsyncBlockBuilder<T> With(Func<Func<Task<T>>, Task<T>> wrapper)
        {
            var inner = _block;
            return new AsyncBlockBuilder<T>(() => wrapper(inner));
        }

        /// <summary>
        /// Each Build call runs the whole chain again.
        /// </summary>
        public Task<T> Build()
        {
            return _block();
        }
    }
}
