/*
 * Argument for the tile builder controller, holding the tile placement and SpendEnergy flag taken
 * from the lobby result.
 */
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class TileBuilderData
    {
        public Vector2Int LevelPlacement { get; set; }
        public bool SpendEnergy { get; set; }

        public TileBuilderData(Vector2Int levelPlacement, bool spendEnergy)
        {
            LevelPlacement = levelPlacement;
            SpendEnergy = spendEnergy;
        }
    }
}
