/*
 * Outcome of an HTTP call, built as a failure with exception and timing, a failure that also knows
 * its status code, or a success with result, timing and status.
 */
using System;
using System.Net;

namespace Core.Http
{
    public class HttpResponse<T>
    {
        public HttpResponse(HttpRequest request)
        {
            Request = request;
        }

        public HttpResponse(HttpRequest request, Exception exception, long responseTimeMs) : this(request)
        {
            Exception = exception;
            ResponseTimeMs = responseTimeMs;
        }

        public HttpResponse(HttpRequest request, Exception exception, long responseTimeMs, HttpStatusCode statusCode) : this(request, exception, responseTimeMs)
        {
            StatusCode = statusCode;
        }

        public HttpResponse(HttpRequest request, T result, long responseTimeMs, HttpStatusCode statusCode) : this(request)
        {
            Result = result;
            ResponseTimeMs = responseTimeMs;
            StatusCode = statusCode;
        }

        public HttpRequest Request { get; }

        /// <summary>
        /// Stays default in the failure forms, which is what ApiRequestManager's null check on
        /// Result catches.
        /// </summary>
        public T Result { get; }

        public Exception Exception { get; }

        public long ResponseTimeMs { get; }

        /// <summary>
        /// Null when the response was built without a status code, as in the request-only and
        /// exception-only forms.
        /// </summary>
        public HttpStatusCode? StatusCode { get; }
    }
}
