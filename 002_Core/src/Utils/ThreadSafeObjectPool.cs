/*
 * Pools reusable objects in a queue guarded by a lock on the queue itself. TakeOne hands out a
 * pooled object or, when the queue is empty, a new one from the factory, and Return always
 * enqueues, so the pool has no size cap. Dispose disposes the queued items that implement
 * IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils
{
    public class ThreadSafeObjectPool<T> : IDisposable
    {
        private readonly Func<T> _factory;
        private readonly Queue<T> _queue;

        public ThreadSafeObjectPool(Func<T> factory, int initialCapacity)
        {
            _factory = factory;
            _queue = new Queue<T>(initialCapacity);

            for (int i = 0; i < initialCapacity; i++)
            {
                _queue.Enqueue(_factory());
            }
        }

        public T TakeOne()
        {
            lock (_queue)
            {
                if (_queue.Count > 0)
                    return _queue.Dequeue();
            }

            // The factory runs outside the lock, so slow creation does not hold up other callers.
            return _factory();
        }

        public void Return(T obj)
        {
            lock (_queue) _queue.Enqueue(obj);
        }

        public void Dispose()
        {
            lock (_queue)
            {
                var disposables = _queue.OfType<IDisposable>();
                foreach (var disposable in disposables)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
