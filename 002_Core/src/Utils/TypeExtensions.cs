/*
 * Adds GetUnsafe, which returns a weak reference's target or throws InvalidOperationException when
 * no target is available.
 */
using System;

namespace Core.Utils
{
    internal static class TypeExtensions
    {
        internal static T GetUnsafe<T>(this WeakReference<T> weakReference) where T : class
        {
            if (!weakReference.TryGetTarget(out var value)) throw new InvalidOperationException("GetUnsafe failed");
            return value;
        }
    }
}
