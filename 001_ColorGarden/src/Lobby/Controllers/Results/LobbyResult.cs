/*
 * Carries either a tile coordinate with an energy-spend flag or a reload request; the properties
 * the chosen constructor does not set keep their default values.
 */
using ColorGarden.Lobby.Controllers;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers.Results
{
    public class LobbyResult
    {
        public bool Reload { get; }
        public Vector2Int Coords { get; }
        public bool SpendEnergy { get; }
        public LobbyResult(Vector2Int coords, bool spendEnergy)
        {
            Coords = coords;
            SpendEnergy = spendEnergy;
        }
        
        public LobbyResult(bool reload)
        {
            Reload = reload;
        }
    }
}
