/*
 * Serializable record of one map: id, display name, unlock flag and stars required.
 */
using Newtonsoft.Json;

namespace Core.LorleNia.Scripts.Engine
{
    [JsonObject]
    public class WorldState
    {
        public string MapId;

        public string MapName;

        public bool IsMapUnlocked;

        public int RequiredStars;
    }
}
