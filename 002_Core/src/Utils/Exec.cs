/*
 * Starts an AsyncBlockBuilder chain from a block.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class Exec
    {
        public static AsyncBlockBuilder<T> AsyncBlock<T>(Func<Task<T>> block)
        {
            return new AsyncBlockBuilder<T>(block);
        }
    }
}
