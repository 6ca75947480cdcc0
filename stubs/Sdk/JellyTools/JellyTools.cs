// Stand-ins for the JellyTools advertising-id and AppsFlyer attribution wrappers: ids kept for this install, events printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JellyTools
{
    internal static class InstallId
    {
        // The id kept in PlayerPrefs under the key, made the first time from a new Guid in the given format.
        internal static string Get(string key, string format)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetString(key, Guid.NewGuid().ToString(format));
            }
            return PlayerPrefs.GetString(key);
        }
    }
}

namespace JellyTools.JellyAdIdentifier
{
    public static class JellyAdIdentifierUtil
    {
        public static string GetAdvertisingIdentifier() => InstallId.Get("JellyAdIdentifier", "D");
    }
}

namespace JellyTools.Appsflyer
{
    public class AppsflyerExecuter : MonoBehaviour
    {
        public static AppsflyerExecuter instance;

        public static event Action<string> GotAttributionData;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            GotAttributionData?.Invoke("{\"af_status\":\"Organic\"}");
        }

        public void SendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Debug.Log($"[appsflyer] {eventName} {string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value))}");
        }

        public string GetAppsFlyerID() => InstallId.Get("AppsFlyerID", "N");
    }
}
