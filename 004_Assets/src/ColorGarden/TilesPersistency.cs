/*
 * Serializable map from tile key to TileState. Only the private dictionary is written to JSON, and
 * tiles are stored and found under TileState.ToString, that is MapId,x,y.
 */
#region

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace ColorGarden
{
    [JsonObject]
    public class TilesPersistency
    {
        [JsonProperty] private Dictionary<string, TileState> _tileDictionary = new Dictionary<string, TileState>();

        
        [JsonIgnore] public IEnumerable<TileState> TileEnumerable => _tileDictionary.Values;

        [JsonIgnore] public Dictionary<string, TileState> TileDictionary => _tileDictionary;

        public bool ContainsTile(TileState tile) => ContainsTile(tile.ToString());
        public bool ContainsTile(string key) => _tileDictionary.ContainsKey(key);

        public void AddTile(TileState tile)
        {
            // Assigning through the indexer replaces any tile already stored under the same key.
            _tileDictionary[tile.ToString()] = tile;
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public TileState GetTileState(string key)
        {
            _tileDictionary.TryGetValue(key, out var tileState);
            return tileState;
        }
    }
}
