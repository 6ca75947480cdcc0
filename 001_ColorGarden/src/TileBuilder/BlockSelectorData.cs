/*
 * Carries the tile placement the block selector controller uses to look up tile data.
 */
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorData
    {
        public Vector2Int LevelPlacement { get; set; }

        public BlockSelectorData(Vector2Int levelPlacement)
        {
            LevelPlacement = levelPlacement;
        }
    }
}
