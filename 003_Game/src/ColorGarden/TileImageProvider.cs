/*
 * A singleton that produces tile RenderTextures by handing the drawing to TileRenderer.
 * StartMapRender walks every block of every tile in a map, collects the distinct block ids, and
 * bakes their textures with the two greyscale materials. EndMapRender clears that bake, so
 * GetTileImage calls belong between the two. The coordinate overloads fetch the tile state and
 * tile map data from GameLogic's model, and they log an error and return null when either is
 * missing.
 */
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts;
using Assets.Game.BELBEREL_Engine.Scripts;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Data;
using System.Collections.Generic;
using UnityEngine;

namespace ColorGarden
{
    public class TileImageProvider : MonoSingleton<TileImageProvider>, ITileImageProvider
    {

        /// <summary>
        /// The block materials that can be set via the inspector
        /// </summary>
        [SerializeField]
        private Material GrayScaleMaterialOn;
        [SerializeField]
        private Material GrayScaleMaterialOff;

        /// <summary>
        /// Call this before rendering any tiles to bake all the required block materials
        /// </summary>
        public void StartMapRender(MapData map)
        {
            // The set keeps each block id once, so each id is passed to the bake a single time
            // however often it appears.
            HashSet<int> blockIdList = new HashSet<int>();
            var tiles = map._tiles;
            // The loops run from the lower to the upper bound inclusive, so they cover the whole
            // array whatever its base index.
            var maxJ = tiles.GetUpperBound(0);
            var maxK = tiles.GetUpperBound(1);
            for (int j = tiles.GetLowerBound(0); j <= maxJ; ++j)
            {
                for (int k = tiles.GetLowerBound(1); k <= maxK; ++k)
                {
                    var blocks = tiles[j, k]._blocks;
                    var maxX = blocks.GetUpperBound(0);
                    var maxY = blocks.GetUpperBound(1);
                    var maxZ = blocks.GetUpperBound(2);
                    for (int x = blocks.GetLowerBound(0); x <= maxX; ++x)
                    {
                        for (int y = blocks.GetLowerBound(1); y <= maxY; ++y)
                        {
                            for (int z = blocks.GetLowerBound(2); z <= maxZ; ++z)
                            {
                                BlockPlacementData block = blocks[x, y, z];
                                blockIdList.Add(block.Id);
                            }
                        }
                    }
                }
            }

            // Bakes only the collected ids, using the block metadata held by BlockManager.
            TileRenderer.BakeBlockTextures(GrayScaleMaterialOn, GrayScaleMaterialOff, BlockManager.instance.BlocksMetadata, blockIdList);
        }

        /// <summary>
        /// Call after finishing rendering textures to release any resources
        /// </summary>
        public void EndMapRender()
        {
            TileRenderer.ClearBake();
        }

        public RenderTexture GetTileImage(TileState tileState, TileMapData tileData, string mapId)
        {
            return TileRenderer.GenerateTileTexture(tileState, tileData);
        }

        public RenderTexture GetTileImage(string mapId, Vector2Int coords)
        {
            TileState tileState = GameLogic.instance.GameModel.GetTileState(mapId, coords);
            if (tileState == null)
            {
                Debug.LogError(string.Format("Could not find tile state {0}, {1}", mapId, coords));
                return null;
            }
            // The tile map data is looked up by the coordinate pair, with coords.y used as the
            // second coordinate.
            TileMapData tileData = GameLogic.instance.GameModel.GetTileMapData(mapId, coords.x, coords.y);
            if (tileData == null)
            {
                Debug.LogError("Could not find tile map " + mapId + " in TileImageProvider");
                return null;
            }
            return GetTileImage(tileState, tileData, mapId);
        }

        /// <summary>
        /// zCoord is stored in the Vector2Int's y component, which the other overload passes on as
        /// the second coordinate.
        /// </summary>
        public RenderTexture GetTileImage(string mapId, int xCoord, int zCoord)
        {
            return GetTileImage(mapId, new Vector2Int(xCoord, zCoord));
        }

        public Sprite s;

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
