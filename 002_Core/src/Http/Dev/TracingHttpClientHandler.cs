/*
 * A development handler that logs each request together with its response or failure. SendAsync
 * times the inner send, captures any exception, writes the trace, and only then rethrows, so
 * failed requests are traced too. Trace builds the text report and swallows its own errors, so
 * logging never changes the request's result.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Http.Dev
{
    public class TracingHttpClientHandler : DelegatingHandler
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("TracingHttpClientHandler");
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            // ExceptionDispatchInfo keeps the original stack trace when the exception is rethrown
            // after tracing.
            ExceptionDispatchInfo exception = null;

            var requestStopwatch = Stopwatch.StartNew();
            try
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Warn(string.Format("Unable to send request {0}", request.RequestUri), e);
                exception = ExceptionDispatchInfo.Capture(e);
            }
            // Measured before tracing, so reading bodies for the log does not count toward the
            // response time.
            var responseTime = requestStopwatch.ElapsedMilliseconds;

            // Awaited before returning, so the caller gets the response only after its body has
            // been read for the log.
            await Trace(request, response, exception != null ? exception.SourceException : null, responseTime).ConfigureAwait(false);

            if (exception != null)
            {
                // Rethrows the captured exception with its original stack trace; response is still
                // null on this path.
                exception.Throw();
            }

            return response;
        }

        /// <summary>
        /// Failures in here, such as unreadable content, are logged as warnings and never reach
        /// SendAsync.
        /// </summary>
        private async Task Trace(HttpRequestMessage request, HttpResponseMessage response, System.Exception ex, long responseTime)
        {
            Log.Info(string.Format("Trace request {0}. Response time: {1}", request.RequestUri, responseTime));
            try
            {
                var sb = new StringBuilder();
                sb.Append("REQUEST:");
                sb.AppendLine();
                sb.AppendFormat("{0} {1} HTTP/{2}",
                    request.Method,
                    request.RequestUri,
                    request.Version);

                if (request.Content != null)
                {
                    sb.AppendLine();
                    sb.AppendFormat("Content-Type: {0}",
                        request.Content.Headers.ContentType);
                    sb.AppendLine();
                    sb.AppendFormat("Content-Length: {0}",
                        request.Content.Headers.ContentLength);
                    // The body is read only when a positive Content-Length is known; a null length
                    // compares false and is skipped.
                    if (request.Content.Headers.ContentLength > 0)
                    {
                        sb.AppendLine();
                        sb.AppendLine();

                        var body = await request.Content.ReadAsStringAsync();
                        sb.Append(body);
                    }
                }

                sb.AppendLine();
                sb.AppendLine();
                sb.AppendFormat("RESPONSE TIME: {0}ms", responseTime);
                sb.AppendLine();
                sb.AppendLine();

                sb.Append("RESPONSE:");
                sb.AppendLine();

                // A response takes precedence over an exception; when there is neither, the report
                // ends with FAILED.
                if (response != null)
                {
                    sb.AppendFormat("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.StatusCode);
                    sb.AppendLine();
                    sb.AppendFormat("Server: {0}", response.Headers.Server);
                    sb.AppendLine();
                    sb.AppendFormat("Date: {0}", response.Headers.Date);
                    sb.AppendLine();
                    sb.AppendFormat("Content-Length: {0}",
                        response.Content.Headers.ContentLength);
                    if (response.Content.Headers.ContentLength > 0)
                    {
                        sb.AppendLine();
                        sb.AppendLine();

                        // ReadAsStringAsync loads the body into the content's buffer, so later
                        // reads by the caller still see it.
                        var body = await response.Content.ReadAsStringAsync();
                        sb.Append(body);
                    }
                }
                else if (ex != null)
                {
                    sb.AppendLine(ex.ToString());
                }
                else
                {
                    sb.AppendLine("FAILED");
                }

                // Written at Trace level as a single entry, wrapped in newlines.
                Log.Trace
                (
                    Environment.NewLine +
                    sb +
                    Environment.NewLine
                );
            }
            catch (System.Exception loggingException)
            {
                Log.Warn(string.Format("Unable to trace request {0}", request.RequestUri), loggingException);
            }
        }
    }
}
