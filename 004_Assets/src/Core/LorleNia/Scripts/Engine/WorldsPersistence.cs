/*
 * JSON-persisted set of WorldState records keyed by MapId, with add, lookup, clear and list
 * operations over a private dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Core.LorleNia.Scripts.Engine
{
    [JsonObject]
    public class WorldsPersistence
    {
        [JsonProperty]
        private Dictionary<string, WorldState> _worldStates = new Dictionary<string, WorldState>();

        /// <summary>
        /// Replaces any world already stored under the same MapId.
        /// </summary>
        public void AddWorld(WorldState world)
        {
            _worldStates[world.MapId] = world;
        }

        public void ClearWorlds()
        {
            _worldStates.Clear();
        }

        public bool ContainsWorld(string mapId)
        {
            return _worldStates.ContainsKey(mapId);
        }

        /// <summary>
        /// Returns null when the map id is unknown.
        /// </summary>
        public WorldState GetWorldState(string mapId)
        {
            _worldStates.TryGetValue(mapId, out WorldState ws);
            return ws;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without changing the stored set, although
        /// the WorldState objects themselves are shared.
        /// </summary>
        public List<WorldState> GetAllWorldStates()
        {
            return _worldStates.Values.ToList();
        }
    }
}
