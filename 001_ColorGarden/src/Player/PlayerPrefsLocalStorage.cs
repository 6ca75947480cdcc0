/*
 * Persists objects as JSON strings in Unity PlayerPrefs, under a key the caller gives or, by
 * default, under the type's simple name. Reads and writes catch and log every exception instead of
 * throwing. A failed read therefore shows up only as a default return value, and a failed write
 * leaves the store unchanged. Each write and each successful delete calls PlayerPrefs.Save
 * straight away.
 */
using System;
using Infra.Core;
using Infra.Utils;
using UnityEngine;

namespace ColorGarden.Player
{
    public class PlayerPrefsLocalStorage : ILocalStorage
    {
        public void ClearData<T>()
        {
            // Name leaves out the namespace, so two types with the same simple name share one key.
            string key = typeof(T).Name;
            // A missing key is a no-op, so Save runs only when something was actually deleted.
            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
                PlayerPrefs.Save();
            }
        }

        public T GetData<T>()
        {
            return GetData<T>(typeof(T).Name);
        }

        public T GetData<T>(string key)
        {
            try
            {
                string data = PlayerPrefs.GetString(key, string.Empty);
                if (!string.IsNullOrEmpty(data))
                {
                    return JsonUtils.DeserializeJson<T>(data);
                }
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }

            // Reached when the key is absent, when it holds an empty string, or when
            // deserialization threw.
            return default;
        }

        public void SetData<T>(T data)
        {
            SetData(typeof(T).Name, data);
        }

        public void SetData<T>(string key, T data)
        {
            try
            {
                string jsonData = JsonUtils.SerializeObject(data);
                PlayerPrefs.SetString(key, jsonData);
                PlayerPrefs.Save();
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }
    }
}
