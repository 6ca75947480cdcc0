// Stand-in for the tile renderer (bakes block textures and draws a tile's preview): nothing is drawn, each preview is a blank placeholder texture.
using System.Collections.Generic;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;

namespace Assets.Game.BELBEREL_Engine.Scripts
{
    public static class TileRenderer
    {
        public static void BakeBlockTextures(Material grayScaleOn, Material grayScaleOff, List<BlockData> blocks, HashSet<int> blockIds)
        {
        }

        public static void ClearBake()
        {
        }

        public static RenderTexture GenerateTileTexture(TileState tileState, TileMapData tileData)
        {
            return new RenderTexture(512, 512, 24);
        }
    }
}
