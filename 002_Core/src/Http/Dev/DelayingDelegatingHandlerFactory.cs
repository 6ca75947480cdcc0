/*
 * A development factory that wraps an inner handler in a pass-through handler or, when Delay is
 * set, in a handler that slows every response.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Http.Dev
{
    public class DelayingDelegatingHandlerFactory : IDelegatingHandlerFactory
    {
        /// <summary>
        /// Read on each Create call, so a change affects only handlers created afterwards.
        /// </summary>
        public bool Delay = false;
        public DelegatingHandler Create(HttpMessageHandler innerHandler)
        {
            if (Delay)
            {
                return new HttpClientHandlerWithDelay(innerHandler);
            }
            else
            {
                return new NullDelegatingHandler(innerHandler);
            }
        }

        private class HttpClientHandlerWithDelay : DelegatingHandler
        {
            private readonly int _slowDownTimes;
            public HttpClientHandlerWithDelay(HttpMessageHandler innerHandler, int slowDownTimes = 5) : base(innerHandler)
            {
                _slowDownTimes = slowDownTimes;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var sw = Stopwatch.StartNew();
                var result = await base.SendAsync(request, cancellationToken);
                sw.Stop();
                // Waits _slowDownTimes times the measured duration after the response arrives. For
                // example, a 200 ms call with the default of 5 waits another 1000 ms, about 1200
                // ms in total. Cancelling the token during the wait throws.
                try
                {
                    await Task.Delay((int)sw.ElapsedMilliseconds * _slowDownTimes, cancellationToken);
                }
                catch
                {
                    result.Dispose();
                    throw;
                }
                return result;
            }
        }
    }
}
