/*
 * Holds the sound setting as a boolean PlayerPrefs field stored under the key Sounds.
 */
#region

using Assets.Core.JellyTools.External_Utils.PlayerPrefs;

#endregion

namespace Assets.Core.LorleNia.Scripts.Engine
{
    public static class SettingsManager
    {
        public static BooleanPlayerPrefField Sounds = new BooleanPlayerPrefField("Sounds");
    }
}
