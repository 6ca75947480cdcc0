/*
 * Wraps Newtonsoft.Json and adds a promise-returning deserializer that parses either on the
 * caller's thread or on the thread pool.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using RSG;

namespace JellyTools.Utils
{
    public static class JsonUtil
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static IPromise<T> DeserializeAsync<T>(string json, bool inBackground)
        {
            var promise = new Promise<T>();
            // When inBackground is false the promise is already resolved when it is returned; when
            // true it resolves after Task.Run finishes parsing.
            if (inBackground)
            {
                DeserializeInBackground(json, promise);
            }
            else
            {
                promise.Resolve(Deserialize<T>(json));
            }

            return promise;
        }

        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data);
        }

        private static async void DeserializeInBackground<T>(string json, Promise<T> promise)
        {
            // The await resumes on the caller's synchronization context when one exists, so
            // Resolve and its callbacks run there.
            promise.Resolve(await Task.Run(() => Deserialize<T>(json)));
        }
    }
}
