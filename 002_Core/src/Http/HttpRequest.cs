/*
 * Describes an outgoing HTTP request: its method, its final URI and a body produced on demand.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Core.Utils;

namespace Core.Http
{
    public class HttpRequest
    {
        private readonly object _content;
        private readonly RequestPlacement _requestPlacement;
        private readonly string _contentType;

        public HttpRequest(HttpMethod method, string uri, object content = null, RequestPlacement requestPlacement = RequestPlacement.WebForms, string contentType = MediaTypes.XWwwFormUrlencoded)
        {
            Method = method;
            _content = content;
            _requestPlacement = requestPlacement;
            _contentType = contentType;
            // Only QueryString placement turns content into a query. The query is appended with &
            // when the URI already has ?, otherwise with ?. For example, a?x=1 plus y=2 gives
            // a?x=1&y=2, and an empty query leaves the URI unchanged.
            var query = requestPlacement == RequestPlacement.QueryString ? UriQueryBuilder.Build(content, false) : string.Empty;
            Uri = query.Length == 0 ? uri : uri + (uri.Contains("?") ? "&" : "?") + query;
        }

        public HttpMethod Method { get; }

        public string Uri { get; }

        public bool EnsureResponseHasSuccessStatusCode { get; set; } = true;

        public HttpContent GetContent()
        {
            // Query-string requests send no body; every other placement sends the bytes from
            // HttpUtil.GetRequestBytes.
            if (_requestPlacement == RequestPlacement.QueryString)
            {
                return null;
            }
            var content = new ByteArrayContent(HttpUtil.GetRequestBytes(_content));
            // A null content type, as ApiRequestManager passes for Uri placement, leaves the
            // Content-Type header unset.
            if (_contentType != null)
            {
                content.Headers.ContentType = MediaTypeHeaderValue.Parse(_contentType);
            }
            return content;
        }
    }
}
