/*
 * Immutable event naming a tile by integer grid coordinates and whether choosing it should spend
 * energy.
 */
using UnityEngine;

namespace ColorGarden.Lobby.Event
{
    public class SelectTileEvent
    {
        public Vector2Int Coords { get; }
        public bool SpendEnergy { get; }
        
        public SelectTileEvent(Vector2Int coords, bool spendEnergy)
        {
            Coords = coords;
            SpendEnergy = spendEnergy;
        }
    }
}
