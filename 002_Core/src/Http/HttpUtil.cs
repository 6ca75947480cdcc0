/*
 * Turns request payloads into body bytes. Null gives an empty array and a byte array is returned
 * as is. Anything else is built into a query string by UriQueryBuilder and encoded with
 * DefaultEncoding, which starts as Latin-1.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Core.Utils;
using XLog;

namespace Core.Http
{
    public static class HttpUtil
    {
        /// <summary>
        /// Public and mutable, so changing it alters the encoding of every later body.
        /// </summary>
        public static Encoding DefaultEncoding = Latin1Encoding.Encoding;

        public static byte[] GetRequestBytes(object request)
        {
            return request == null ? new byte[] { } : request as byte[] ??
                   GetRequestBytes(UriQueryBuilder.Build(request, false));
        }

        public static byte[] GetRequestBytes(Dictionary<string, string> query)
        {
            return GetRequestBytes(UriQueryBuilder.Build(query, false));
        }

        public static byte[] GetRequestBytes(string query)
        {
            return query == null ? new byte[] { } : DefaultEncoding.GetBytes(query);
        }
    }
}
