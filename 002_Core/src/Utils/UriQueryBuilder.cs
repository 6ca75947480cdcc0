/*
 * Turns a query object into "key=value" pairs joined with "&", passing each key and value through
 * UriUtil.Encode with the isFormData flag. Values go through Convert.ToString with the invariant
 * culture, so 1.5 becomes "1.5" in every locale. A null value gives an empty string, producing
 * "key=".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Core.Http;

namespace Core.Utils
{
    public static class UriQueryBuilder
    {
        public static string Build(object query, bool isFormData)
        {
            switch (query)
            {
                case null:
                    return string.Empty;
                // A string query is returned exactly as given, without encoding.
                case string text:
                    return text;
                case IDictionary<string, string> pairs:
                    return Build(pairs, isFormData);
                // Pairs follow the order of the dictionary's Keys collection.
                case IDictionary dictionary:
                    return Join(dictionary.Keys.Cast<object>().Select(k => Pair(k.ToString(), dictionary[k])), isFormData);
            }
            // For any other object, public instance properties come first, then public fields. For
            // example, new { a = 1, b = "x y" } yields a and b as properties, giving "a=1&b=" plus
            // the encoded "x y".
            var type = query.GetType();
            return Join(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => Pair(p.Name, p.GetValue(query)))
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => Pair(f.Name, f.GetValue(query)))), isFormData);
        }

        public static string Build(IDictionary<string, string> query, bool isFormData)
        {
            // A null dictionary gives an empty string, and so does an empty one, since joining no
            // pairs yields "".
            return query == null ? string.Empty : Join(query, isFormData);
        }

        private static KeyValuePair<string, string> Pair(string key, object value)
        {
            return new KeyValuePair<string, string>(key, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static string Join(IEnumerable<KeyValuePair<string, string>> pairs, bool isFormData)
        {
            return string.Join("&", pairs.Select(kv => UriUtil.Encode(kv.Key, isFormData) + "=" + UriUtil.Encode(kv.Value, isFormData)));
        }
    }
}
