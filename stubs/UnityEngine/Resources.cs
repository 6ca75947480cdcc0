// Stand-in for UnityEngine.Resources, JsonUtility, PlayerPrefs: assets read from the repo's Resources folder, prefs in a JSON file (own code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// ScriptableObjects come from JSON files under Root via JsonUtility, text assets from .json,
    /// .txt or .bytes files, and art as blank named placeholders, all cached per type and path;
    /// PlayerPrefs keep values in memory and write them to the file Open set.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> _cache = new Dictionary<(Type, string), Object>();
        internal static string Root = "Resources";

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return LoadScriptable(type, path, false);
            }
            if (Engine.IsArt(type))
            {
                // Art gets a placeholder even when no file exists, so this never returns null for
                // art, unlike Unity, where Resources.Load returns null for a missing asset.
                return Placeholder(type, path);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                return Cached(typeof(TextAsset), path, () =>
                {
                    var file = new[] { ".json", ".txt", ".bytes" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                    return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                });
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Only a .NET collection runs and the operation comes back already finished, while
            // Unity unloads unreferenced assets and finishes the operation later.
            GC.Collect();
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        internal static Object Placeholder(Type type, string path)
        {
            return Cached(type, path, () =>
            {
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = Path.GetFileName(path);
                if (art is Sprite sprite)
                {
                    sprite.texture = (Texture2D)Placeholder(typeof(Texture2D), path);
                }
                return art;
            });
        }

        internal static ScriptableObject LoadScriptable(Type type, string path, bool always)
        {
            var file = Path.Combine(Root, path + ".json");
            bool exists = File.Exists(file);
            if (!always && !exists)
            {
                return null;
            }
            return (ScriptableObject)Cached(type, path, () =>
            {
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = Path.GetFileName(path);
                if (exists)
                {
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                }
                Engine.Fill(so, null);
                return so;
            });
        }

        private static Object Cached(Type type, string path, Func<Object> create)
        {
            if (!_cache.TryGetValue((type, path), out var asset) || !asset)
            {
                _cache[(type, path)] = asset = create();
            }
            return asset;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ArtConverter() }
        };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }

        internal static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
        }

        // An art reference in an asset's JSON is the art's name: a blank placeholder of that name.
        private sealed class ArtConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return Engine.IsArt(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Placeholder(objectType, (string)token) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
            }
        }

        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new Dictionary<string, object>();
        internal static string Path;

        internal static void Open(string file)
        {
            Path = System.IO.Path.GetFullPath(file);
            _values = File.Exists(Path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new Dictionary<string, object>()
                : new Dictionary<string, object>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }

        public static void Save()
        {
            if (Path != null)
            {
                File.WriteAllText(Path, JsonConvert.SerializeObject(_values, Formatting.Indented));
            }
        }

        private static void Set(string key, object value)
        {
            _values[key] = value;
            // Each set, delete or clear writes the file at once, while Unity writes PlayerPrefs to
            // disk only on Save or on quitting.
            Save();
        }
    }
}
