/*
 * Static holder that loads the LorleNia Config asset from Resources once and exposes its
 * BaseGameConfiguration, either as the base type or cast to a derived type.
 */
#region

using UnityEngine;

#endregion

namespace Assets.Core.LorleNia.Scripts.Engine.Config
{
    public static class ConfigManager
    {
        private static BaseGameConfiguration _loadedConfig;

        /// <summary>
        /// The static constructor and the load hook both call LoadConfig; the null check turns the
        /// second call into a no-op.
        /// </summary>
        static ConfigManager()
        {
            LoadConfig();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void LoadConfig()
        {
            if (_loadedConfig != null)
                return;

            const string path = "LorleNia Config";
            var config = Resources.Load<LorleNiaConfig>(path);

            if (config == null)
            {
                Debug.LogError("[LorleNia] Failed to find engine config file!");
                return;
            }

            _loadedConfig = config.Configuration;
        }
        
        public static BaseGameConfiguration GetLoadedBaseConfig() => _loadedConfig;
        
        /// <summary>
        /// Returns null when no config is loaded or when the loaded one is not a T.
        /// </summary>
        public static T GetLoadedConfig<T>() where T : BaseGameConfiguration => _loadedConfig as T;
    }
}
