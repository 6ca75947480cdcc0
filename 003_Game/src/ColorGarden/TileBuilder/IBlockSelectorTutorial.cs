/*
 * Tutorial hook that presses a block by id and returns the tile's BlockButton list.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Data;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelectorTutorial
    {
        void PressBlockWithId(int blockId);
        List<BlockButton> GetTileButtons();
    }
}
