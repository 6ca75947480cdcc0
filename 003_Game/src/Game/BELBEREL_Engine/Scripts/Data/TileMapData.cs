/*
 * A tile map read with Newtonsoft.Json. The JSON holds its dimensions, costs, rewards and a sparse
 * block list under "Blocks". After deserialization, FillBlocks expands that list into a dense
 * Width×Height×Depth grid. The getters index the grid directly, so out-of-range coordinates throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Assets.Scripts;
using Newtonsoft.Json;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class TileMapData
    {
        public int Width;
        public int Height;
        public int Depth;
        public bool IsVIP;
        public int EnergyCost;
        public long DecorationCost;
        public int[] HarvestingRewards;
        public int Order;
        public BlockPlacementData[,,] _blocks;

        // Each entry is x, y, z, block id; every other cell of the grid holds block id 0.
        [JsonProperty("Blocks")]
        private List<int[]> _blockList;

        public int GetBlockId(int x, int y, int z)
        {
            return _blocks[x, y, z].Id;
        }

        public BlockPlacementData GetBlock(int x, int y, int z)
        {
            return _blocks[x, y, z];
        }

        /// <summary>
        /// For layer y, this gathers block ids over every x and z and drops 0. It then sorts them
        /// and groups equal ids, each cell contributing one BlockData element. For example, ids 3,
        /// 0, 3, 1 give group 1 with one element and group 3 with two. BlockManager.instance must
        /// be ready.
        /// </summary>
        public List<IGrouping<int, BlockData>> GetTileBlocksOrdered(int y)
        {
            return Enumerable.Range(0, Width)
                .SelectMany(x => Enumerable.Range(0, Depth).Select(z => _blocks[x, y, z].Id))
                .Where(id => id != 0)
                .OrderBy(id => id)
                .GroupBy(id => id, id => BlockManager.instance.GetBlockData(id))
                .ToList();
        }

        [OnDeserialized]
        private void FillBlocks(StreamingContext context)
        {
            // The second index is the Height axis; every cell starts with block id 0.
            _blocks = new BlockPlacementData[Width, Height, Depth];
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    for (int z = 0; z < Depth; z++)
                    {
                        _blocks[x, y, z] = new BlockPlacementData(0);
                    }
                }
            }

            // An entry [2, 0, 1, 5] sets cell (2, 0, 1) to id 5. A later entry for the same cell
            // overwrites an earlier one, and coordinates outside the grid throw.
            foreach (var block in _blockList)
            {
                _blocks[block[0], block[1], block[2]].Id = block[3];
            }
        }
    }
}
