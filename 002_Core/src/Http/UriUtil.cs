/*
 * Percent-encodes and decodes URI data and parses query strings into dictionaries. Encode escapes
 * short strings in one call and long ones in chunks, and can write '+' for spaces as form data
 * does. Decode reverses that, and ParseQueryString applies it to each key and value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using XLog.Formatters;

namespace Core.Http
{
    public static class UriUtil
    {
        /// <summary>
        /// Strings of this length or longer are escaped in chunks of this size.
        /// </summary>
        private const int UriMaxLength = 32766;

        public static string Encode(string data, bool isFormData = false)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            if (data.Length < UriMaxLength)
            {
                var res = Uri.EscapeDataString(data);
                if (isFormData)
                {
                    res = res.Replace("%20", "+");
                }
                return res;
            }
            else
            {
                int index;
                var sb = FixedStringBuilderPool.Get(out index);
                try
                {
                    // For example, 70000 chars become chunks of 32766, 32766 and 4468; each chunk
                    // is escaped separately and the results are joined.
                    for (int i = 0, length; i < data.Length; i += length)
                    {
                        length = Math.Min(UriMaxLength, data.Length - i);
                        if (char.IsHighSurrogate(data[i + length - 1]) && i + length < data.Length)
                        {
                            length--;
                        }
                        var res = Uri.EscapeDataString(data.Substring(i, length));
                        if (isFormData)
                        {
                            res = res.Replace("%20", "+");
                        }
                        sb.Append(res);
                    }
                    return sb.ToString();
                }
                finally
                {
                    // The builder goes back to the pool whether or not escaping throws.
                    FixedStringBuilderPool.Return(index, sb);
                }
            }
        }

        public static string Decode(string data, bool isFormData = false)
        {
            if (isFormData)
            {
                // Each '+' is turned back into an encoded space before unescaping, so a literal
                // plus must arrive as %2B.
                data = data.Replace("+", "%20");
            }
            return Uri.UnescapeDataString(data);
        }

        public static Dictionary<string, string> ParseQueryString(string queryString, bool isFormData = false)
        {
            if (string.IsNullOrWhiteSpace(queryString))
            {
                return new Dictionary<string, string>();
            }

            if (queryString.Contains("?"))
            {
                // Everything up to and including the first '?' is dropped, so a full URL can be
                // passed in.
                queryString = queryString.Substring(queryString.IndexOf('?') + 1);
            }

            var query = new Dictionary<string, string>();
            // Pieces split at the first '='; those lacking a key or a value are skipped. Keys
            // are lower-cased, and a repeated key keeps its last value. For example, "?A=1&b=&a=2"
            // gives {a: 2}.
            foreach (var kv in queryString
                                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(p => p.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
                                .Where(kv => kv.Length == 2 && !string.IsNullOrEmpty(kv[0]) && !string.IsNullOrEmpty(kv[1]))
                                .Select(kv => new KeyValuePair<string, string>(Decode(kv[0], isFormData).ToLowerInvariant(), Decode(kv[1], isFormData))))
            {
                query[kv.Key] = kv.Value;
            }
            return query;
        }

        public static bool IsValidUrl(string url)
        {
            Uri uri;
            // Only absolute URIs count as valid; relative paths return false.
            return Uri.TryCreate(url, UriKind.Absolute, out uri);
        }
    }
}
