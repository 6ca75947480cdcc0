using UnityEngine;

namespace Game.Scripts.Data
{
    /// <summary>
    /// A ScriptableObject asset holding three float values: offset multiplier, duration and speed.
    /// </summary>
    public class EndDragEventConfig : ScriptableObject
    {
        public float OffsetMultiplier;
        public float Duration;
        public float Speed;
    }
}
