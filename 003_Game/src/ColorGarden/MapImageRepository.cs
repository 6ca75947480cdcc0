/*
 * A two-level cache of tile RenderTextures, keyed first by map id and then by tile coordinates. A
 * lookup or an add creates an empty map bucket when the id is new. AddEntry destroys the texture
 * it replaces, and Clear destroys every cached texture before emptying both levels.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ColorGarden
{
    public class MapImageRepository
    {
        /// <summary>
        /// Returns null when no entry exists. Even a miss leaves an empty bucket registered for
        /// mapId.
        /// </summary>
        public TileCachedImageEntry TryGetTileEntry(string mapId, Vector2Int coords)
        {
            TileCachedImageEntry result;
            TileImageRepository mapRepo;
            if (!_mapRepo.TryGetValue(mapId, out mapRepo))
            {
                mapRepo = new TileImageRepository();
                _mapRepo.Add(mapId, mapRepo);
            }
            mapRepo.TryGetValue(coords, out result);
            return result;
        }

        public void AddEntry(string mapId, Vector2Int coords, TileCachedImageEntry entry)
        {
            TileImageRepository mapRepo;
            if (!_mapRepo.TryGetValue(mapId, out mapRepo))
            {
                mapRepo = new TileImageRepository();
                _mapRepo.Add(mapId, mapRepo);
            }

            TileCachedImageEntry ent;
            // The replaced texture is destroyed before the slot is overwritten, so the cache owns
            // every image it holds.
            if (mapRepo.TryGetValue(coords, out ent) && ent.Image != null)
            {
                Object.Destroy(ent.Image);
            }
            mapRepo[coords] = entry;
        }

        public void Clear()
        {
            foreach (KeyValuePair<string, TileImageRepository> mapRepo in _mapRepo)
            {
                foreach (KeyValuePair<Vector2Int, TileCachedImageEntry> tile in mapRepo.Value)
                {
                    // Null entries and entries without an image are skipped, but all slots are
                    // still removed below.
                    if (tile.Value == null || tile.Value.Image == null) continue;
                    Object.Destroy(tile.Value.Image);
                }
                mapRepo.Value.Clear();
            }
            _mapRepo.Clear();
        }

        private Dictionary<string, TileImageRepository> _mapRepo = new Dictionary<string, TileImageRepository>();

        class TileImageRepository : Dictionary<Vector2Int, TileCachedImageEntry>
        {
        }
    }

    public class TileCachedImageEntry
    {
        public string Key;
        public RenderTexture Image;
    }
}
