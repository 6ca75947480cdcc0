// Stand-ins for the JellyTools advertising-id and AppsFlyer attribution wrappers: ids kept for this install, events printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JellyTools.JellyAdIdentifier
{
    public static class JellyAdIdentifierUtil
    {
        public static string GetAdvertisingIdentifier()
        {
            if (!PlayerPrefs.HasKey("JellyAdIdentifier"))
            {
                PlayerPrefs.SetString("JellyAdIdentifier", Guid.NewGuid().ToString());
            }
            return PlayerPrefs.GetString("JellyAdIdentifier");
        }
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

        public string GetAppsFlyerID()
        {
            if (!PlayerPrefs.HasKey("AppsFlyerID"))
            {
                PlayerPrefs.SetString("AppsFlyerID", Guid.NewGuid().ToString("N"));
            }
            return PlayerPrefs.GetString("AppsFlyerID");
        }
    }
}
