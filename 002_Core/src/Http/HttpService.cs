/*
 * Executes HTTP GET, POST and PUT requests and returns every outcome, including failures, as an
 * HttpResponse instead of throwing. Each public overload leads into GetResponse, which picks the
 * client call for the method. Execute then takes a throttler slot, times and logs the call, checks
 * the status code when asked, and reads the body with the supplied reader. SendAsync creates a
 * fresh client and request content for each call. Disposing the service cancels a token that is
 * linked into every request, so sends already underway stop and later requests return at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Core.Utils;
using XLog;

namespace Core.Http
{
    /// <summary>
    ///     HTTP service, used to execute http requests. Non thread-safe.
    /// </summary>
    public class HttpService : IDisposable, IHttpService
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("HttpService");
        /// <summary>
        /// Called once per request; each client it returns is disposed as soon as that request's
        /// send completes.
        /// </summary>
        private readonly Func<HttpClient> _createClient;
        /// <summary>
        /// Shared by every request of this service; Execute holds one of its locks for the whole
        /// send and read.
        /// </summary>
        private readonly HttpThrottler _throttler;

        /// <summary>
        /// Cancelled only by Dispose; its token is linked with each caller's token in GetResponse
        /// and is checked before throttling in Execute.
        /// </summary>
        private readonly CancellationTokenSource _cts;
        private readonly CancellationToken _disposeToken;

        /// <summary>
        /// Static, so the numbering is shared by all instances, and it is incremented with
        /// Interlocked because requests from different instances can run at once. It only tags log
        /// lines.
        /// </summary>
        private static int _requestCounter;

        public HttpService(Func<HttpClient> createClient, HttpThrottler throttler)
        {
            _createClient = createClient;
            _throttler = throttler;
            _cts = new CancellationTokenSource();
            _disposeToken = _cts.Token;
        }

        public void Dispose()
        {
            // After this, Execute returns a response holding only the request for any new call,
            // and sends already underway are aborted through the linked token.
            _cts.Cancel();
        }

        /// <summary>
        ///     Low level wrappers
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<string>> GetStringResponse(HttpMethod method, string uri, object request = null, RequestPlacement requestPlacement = RequestPlacement.WebForms, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            // Wraps the arguments in an HttpRequest with a form-urlencoded content type; where the
            // payload goes is left to requestPlacement and HttpRequest.
            return GetStringResponse(new HttpRequest(
                method: method,
                uri: uri,
                content: request,
                requestPlacement: requestPlacement,
                contentType: MediaTypes.XWwwFormUrlencoded), token, configureClient);
        }

        /// <summary>
        ///     High level wrapper
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<string>> GetStringResponse(HttpRequest request, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            // The string reader runs inside Execute, before the response is disposed.
            return GetResponse(request, r => r.Content.ReadAsStringAsync(), token, configureClient);
        }

        /// <summary>
        ///     Low level wrappers
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<byte[]>> GetByteArrayResponse(HttpMethod method, string uri, object request = null, RequestPlacement requestPlacement = RequestPlacement.WebForms, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            return GetByteArrayResponse(new HttpRequest(
                method: method,
                uri: uri,
                content: request,
                requestPlacement: requestPlacement,
                contentType: MediaTypes.XWwwFormUrlencoded), token, configureClient);
        }

        /// <summary>
        ///     High level wrapper
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<byte[]>> GetByteArrayResponse(HttpRequest request, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            return GetResponse(request, r => r.Content.ReadAsByteArrayAsync(), token, configureClient);
        }

        /// <summary>
        ///     Low level wrappers
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<Stream>> GetStreamResponse(HttpMethod method, string uri, object request = null, RequestPlacement requestPlacement = RequestPlacement.WebForms, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            return GetStreamResponse(new HttpRequest(
                method: method,
                uri: uri,
                content: request,
                requestPlacement: requestPlacement,
                contentType: MediaTypes.XWwwFormUrlencoded), token, configureClient);
        }

        /// <summary>
        ///     High level wrapper
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponse<Stream>> GetStreamResponse(HttpRequest request, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            // The body is copied into a MemoryStream rewound to position 0, so the returned stream
            // stays readable after Execute disposes the response. With OnlyOnRanToCompletion a
            // failed read leaves the continuation cancelled, and awaiting it throws into Execute's
            // catch.
            return GetResponse(request, r => r.Content.ReadAsStreamAsync().ContinueWith(t =>
            {
                var memory = new MemoryStream();
                t.Result.CopyTo(memory);
                memory.Position = 0;

                return (Stream)memory;
            }, System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion), token, configureClient);
        }

        /// <summary>
        /// The linked source ends the request when either Dispose or the caller's token fires. It
        /// lives until the awaited Execute finishes, so the token stays valid for the whole send.
        /// Methods other than Get, Post and Put throw NotSupportedException instead of returning a
        /// response.
        /// </summary>
        private async System.Threading.Tasks.Task<HttpResponse<T>> GetResponse<T>(HttpRequest request, Func<HttpResponseMessage, System.Threading.Tasks.Task<T>> read, CancellationToken token = default(CancellationToken), Action<HttpClient> configureClient = null)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(_disposeToken, token))
            {
                switch (request.Method)
                {
                    case HttpMethod.Get:
                        // GET sends no body; the content SendAsync creates is passed in but not
                        // used.
                        return await Execute(request, r => this.SendAsync(request, (client, content) => client.GetAsync(request.Uri, cts.Token), configureClient), read);
                    case HttpMethod.Post:
                        return await Execute(request, r => this.SendAsync(request, (client, content) => client.PostAsync(request.Uri, content, cts.Token), configureClient), read);
                    case HttpMethod.Put:
                        return await Execute(request, r => this.SendAsync(request, (client, content) => client.PutAsync(request.Uri, content, cts.Token), configureClient), read);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// A new client is created and configured for each call, and both the client and the
        /// content are disposed once the response arrives. By default GetAsync, PostAsync and
        /// PutAsync buffer the whole body before they complete, so the response can still be read
        /// after the client is gone.
        /// </summary>
        private async System.Threading.Tasks.Task<HttpResponseMessage> SendAsync(HttpRequest request, Func<HttpClient, HttpContent, System.Threading.Tasks.Task<HttpResponseMessage>> sendTask, Action<HttpClient> configureClient = null)
        {
            using (var client = _createClient())
            {
                if (configureClient != null)
                {
                    // Runs before the send, so headers it sets apply to this request.
                    configureClient(client);
                }

                using (var content = request.GetContent())
                {
                    return await sendTask(client, content).ConfigureAwait(false);
                }
            }
        }

        private async System.Threading.Tasks.Task<HttpResponse<T>> Execute<T>(HttpRequest request, Func<HttpRequest, System.Threading.Tasks.Task<HttpResponseMessage>> execute, Func<HttpResponseMessage, System.Threading.Tasks.Task<T>> read)
        {
            // Checked before taking a slot so that a disposed service does no work; the result
            // carries only the request.
            if (_disposeToken.IsCancellationRequested)
            {
                return new HttpResponse<T>(request);
            }

            IDisposable requestLock;
            try
            {
                // The wait observes only the dispose token. If Dispose fires during the wait, the
                // throttler throws OperationCanceledException and the same request-only response
                // is returned.
                requestLock = await _throttler.AcquireRequestLock(_disposeToken);
            }
            catch (OperationCanceledException)
            {
                return new HttpResponse<T>(request);
            }
            using (requestLock)
            {
                int currentRequestNumber = Interlocked.Increment(ref _requestCounter);
                Log.Trace(string.Format("HTTP Request #{0} sending...", currentRequestNumber));

                // Started after the lock is held, so durations exclude time spent queued in the
                // throttler.
                var requestStopwatch = Stopwatch.StartNew();
                HttpResponseMessage response;
                try
                {
                    response = await execute(request).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    // Send failures, including cancellation and timeouts, are returned with the
                    // exception and the elapsed time; there is no status code because no response
                    // exists.
                    Log.Error(string.Format("HTTP request <?#{0} ?>@{1} failed after <?{2}?>ms", currentRequestNumber, request.Uri, requestStopwatch.ElapsedMilliseconds), e);
                    return new HttpResponse<T>(request, e, requestStopwatch.ElapsedMilliseconds);
                }
                try
                {
                    if (request.EnsureResponseHasSuccessStatusCode)
                    {
                        // some providers will return invalid responses with non-successful status codes so we should not even attempt to read them
                        response.EnsureSuccessStatusCode();
                    }

                    Log.Trace(string.Format("HTTP Request #{0} response read in {1}ms", currentRequestNumber, requestStopwatch.ElapsedMilliseconds));

                    // this must be inside try/catch because server might return non-successful code and it should be returned in content
                    var result = await read(response).ConfigureAwait(false);
                    // The status code is kept even when EnsureResponseHasSuccessStatusCode is
                    // false, so callers can inspect the bodies of non-2xx responses.
                    return new HttpResponse<T>(request, result, requestStopwatch.ElapsedMilliseconds, response.StatusCode);
                }
                catch (Exception e)
                {
                    // Reached when the status check throws HttpRequestException for a non-2xx code
                    // or when the reader fails; the status code is still reported.
                    Log.Error(string.Format("HTTP request <?#{0} ?>@{1} failed status code check. Duration <?{2}?>ms", currentRequestNumber, request.Uri, requestStopwatch.ElapsedMilliseconds), e);
                    return new HttpResponse<T>(request, e, requestStopwatch.ElapsedMilliseconds, response.StatusCode);
                }
                finally
                {
                    // Runs only after read has finished, which is why each reader must fully
                    // consume or copy the body.
                    response.Dispose();
                }
            }
        }
    }
}
