/*
 * Loads the player's progress lazily from JSON stored in PlayerPrefs under one key, keeps it in a
 * static cache and writes it back on request. A stored string that is empty or the text null
 * yields a new PlayerProgressData and sets FirstLaunch to true; otherwise the JSON is deserialized
 * and FirstLaunch is false. Reading FirstLaunch forces this load first.
 */
using Assets.Core.LorleNia.Scripts.Meta;
using JellyTools.Utils;
using UnityEngine;

public static class PlayerProgression
{
    private const string ProgressPlayerPrefKey = "Player_Progress_2";

    private static PlayerProgressData _loadedData;

    private static bool _firstLaunch;

    public static bool FirstLaunch
    {
        get
        {
            if (_loadedData == null)
            {
                GetPlayerProgress();
            }

            return _firstLaunch;
        }
        set => _firstLaunch = value;
    }

    public static PlayerProgressData GetPlayerProgress()
    {
        if (_loadedData == null)
        {
            string serializedJson = PlayerPrefs.GetString(ProgressPlayerPrefKey, string.Empty);

            if (StringUtil.IsNullOrEmpty(serializedJson) || serializedJson == "null")
            {
                _loadedData = new PlayerProgressData();
                FirstLaunch = true;
            }
            else
            {
                _loadedData = serializedJson.Deserialize<PlayerProgressData>();
                FirstLaunch = false;
            }
        }

        return _loadedData;
    }

    /// <summary>
    /// Serializes the cached object, so GetPlayerProgress or SetPlayerProgressData must have run
    /// first.
    /// </summary>
    public static void SavePlayerProgress()
    {
        string serializedJson = _loadedData.Serialize();
        PlayerPrefs.SetString(ProgressPlayerPrefKey, serializedJson);
    }

    /// <summary>
    /// Replaces the cache without saving; FirstLaunch keeps its old value.
    /// </summary>
    public static void SetPlayerProgressData(PlayerProgressData loadedData)
    {
        _loadedData = loadedData;
    }
}
