/*
 * Serializable record of one block's placement: an id, x and y offsets, and an optional variation
 * that stays null unless set.
 */
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [System.Serializable]
    public class BlockPlacementData
    {
        public const int FreeBlockWidth = 256;
        public const int FreeBlockHeight = 296;
        
        public int Id;
        public float XOffset;
        public float YOffset;
        public int? Variation = null;

        public BlockPlacementData(int id)
        {
            Id = id;
        }
    }
}
