/*
 * Limits how many HTTP requests run at once and counts those in progress. AcquireRequestLock
 * returns a disposable that the caller must dispose when the request is done. Disposing it
 * decrements the count and, when throttling is on, frees a semaphore slot. When throttling is off
 * it only counts and never waits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Utils;
using XLog;

namespace Core.Http
{
    public class HttpThrottler
    {
        private readonly bool _enabled;
        private readonly SemaphoreSlim _semaphore;

        /// <summary>
        /// One instance serves every unthrottled request, since its action only decrements the
        /// counter.
        /// </summary>
        private readonly IDisposable _unthrottledRequestLock;

        private int _requestsOnAir;
        public int RequestsOnAir
        {
            get
            {
                return _requestsOnAir;
            }
        }

        /// <summary>
        /// A disabled throttler that never blocks.
        /// </summary>
        public static readonly HttpThrottler NullThrottler = new HttpThrottler();

        /// <summary>
        /// maxCount is the number of concurrent requests allowed, and it matters only when enabled
        /// is true.
        /// </summary>
        public HttpThrottler(bool enabled = false, int maxCount = 1)
        {
            _enabled = enabled;
            _semaphore = new SemaphoreSlim(maxCount);
            _unthrottledRequestLock = new Disposable(() => Interlocked.Decrement(ref _requestsOnAir));
        }

        public Task<IDisposable> AcquireRequestLock(CancellationToken token = default(CancellationToken))
        {
            if (_enabled)
            {
                return AquireRequestLockInternal(token);
            }
            else
            {
                Interlocked.Increment(ref _requestsOnAir);
                return Task.FromResult(_unthrottledRequestLock);
            }
        }

        private async Task<IDisposable> AquireRequestLockInternal(CancellationToken token)
        {
            var acquired = false;
            try
            {
                await _semaphore.WaitAsync(token);
                acquired = true;
            }
            catch (OperationCanceledException)
            {
            }
            // Cancellation is checked even after a successful wait, so a slot taken just as the
            // token fires is released and OperationCanceledException is thrown instead.
            if (token.IsCancellationRequested)
            {
                if (acquired)
                {
                    _semaphore.Release();
                }
                throw new OperationCanceledException();
            }
            Interlocked.Increment(ref _requestsOnAir);
            return new Disposable(() =>
            {
                Interlocked.Decrement(ref _requestsOnAir);
                _semaphore.Release();
            });
        }
    }
}
