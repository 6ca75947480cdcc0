/*
 * Creates the disposable only when condition holds, otherwise returning Disposable.NullDisposable,
 * so one using statement covers both cases.
 */
using System;

namespace Core.Utils
{
    public class Using
    {
        public static IDisposable Conditional(bool condition, Func<IDisposable> disposableFactory)
        {
            return condition ? disposableFactory() : Disposable.NullDisposable;
        }
    }
}
