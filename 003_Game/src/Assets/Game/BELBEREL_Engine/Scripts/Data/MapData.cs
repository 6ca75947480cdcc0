/*
 * Holds a map's tile grid, required star count, coin system and name. Width and Depth read the
 * first and second dimensions of _tiles, which must be assigned first.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RVSystem;

namespace Assets.Game.BELBEREL_Engine.Scripts.Data
{
    public class MapData
    {
        public TileMapData[,] _tiles;
        public int RequiredStarsAmount;
        public CoinsRVSystem CoinsRvSystem;

        public string Name { get; set; }
        public int Width => _tiles.GetLength(0);
        public int Depth => _tiles.GetLength(1);
    }
}
