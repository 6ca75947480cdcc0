/*
 * Adapts an action to IDisposable; each Dispose call runs the action again, and NullDisposable
 * does nothing.
 */
using System;

namespace Core.Utils
{
    public class Disposable : IDisposable
    {
        public static readonly IDisposable NullDisposable = new Disposable(() => { });

        private readonly Action _dispose;

        public Disposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            _dispose();
        }
    }
}
