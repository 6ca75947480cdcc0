/*
 * Holds a public dictionary from int keys to BlockData, null until assigned.
 */
using System.Collections.Generic;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class BlockContainerData
    {
        public Dictionary<int, BlockData> _blocks;
    }
}
