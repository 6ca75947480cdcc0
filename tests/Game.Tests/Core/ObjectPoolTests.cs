/*
 * Tests for ThreadSafeObjectPool and Using.Conditional. The pool makes its starting objects up
 * front, hands returned objects out again, and on Dispose disposes only the objects it still
 * holds.
 */
using System.Collections.Generic;
using Core.Utils;
using Xunit;

namespace CoreTests
{
    public class ObjectPoolTests
    {
        [Fact]
        public void PoolReusesReturnedObjectsAndUsingDisposesOnlyWhenAsked()
        {
            var created = 0;
            // A size of 1 creates one object at construction, and taking a second object forces
            // one more creation.
            var pool = new ThreadSafeObjectPool<List<int>>(() => { created++; return new List<int>(); }, 1);
            Assert.Equal(1, created);
            var first = pool.TakeOne();
            var second = pool.TakeOne();
            Assert.Equal(2, created);
            pool.Return(first);
            Assert.Same(first, pool.TakeOne());
            Assert.NotSame(first, second);

            var disposed = 0;
            // Only the block with a true flag disposes its object, so two blocks give one count.
            using (Using.Conditional(true, () => new Disposable(() => disposed++)))
            {
            }
            using (Using.Conditional(false, () => new Disposable(() => disposed++)))
            {
            }
            Assert.Equal(1, disposed);
        }

        [Fact]
        public void DisposingThePoolDisposesOnlyThePooledObjects()
        {
            var disposed = new List<int>();
            var next = 0;
            var pool = new ThreadSafeObjectPool<Disposable>(() => { var n = ++next; return new Disposable(() => disposed.Add(n)); }, 2);
            // The pool made objects 1 and 2, and the test expects object 1 to be taken, so Dispose
            // reaches only object 2.
            var taken = pool.TakeOne();
            pool.Dispose();
            Assert.Equal(new[] { 2 }, disposed);
        }
    }
}
