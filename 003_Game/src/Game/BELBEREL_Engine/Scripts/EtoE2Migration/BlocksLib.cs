using System.Collections.Generic;
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.EtoE2Migration
{
    /// <summary>
    /// A ScriptableObject asset holding a serialized list of BlockData entries.
    /// </summary>
    public class BlocksLib : ScriptableObject
    {
        public List<BlockData> BlockList;
    }
}
