/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert that serialize and deserialize using its
 * default settings.
 */
using Newtonsoft.Json;

namespace Infra.Utils
{
    public static class JsonUtils
    {
        public static T DeserializeJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string SerializeObject(object data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
