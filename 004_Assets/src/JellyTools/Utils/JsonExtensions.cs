/*
 * Extension shortcuts that pass objects and JSON strings straight to JsonUtil's Serialize and
 * Deserialize.
 */
namespace JellyTools.Utils
{
    public static class JsonExtensions
    {
        public static string Serialize(this object data)
        {
            return JsonUtil.Serialize(data);
        }

        public static T Deserialize<T>(this string json)
        {
            return JsonUtil.Deserialize<T>(json);
        }
    }
}
