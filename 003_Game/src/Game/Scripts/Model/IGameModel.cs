/*
 * Game model contract covering player progress (set, save, read), world persistence setup, the
 * current level's TileState chosen by placement, and tile state lookup by map id with coordinates
 * given as a Vector2Int or as separate x and z integers.
 */
using Assets.Core.LorleNia.Scripts.Meta;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;

namespace Game.Scripts.Model
{
    public interface IGameModel
    {
        void SetUserData(PlayerProgressData loadedData);
        void SaveUserData();
        PlayerProgressData UserProgression { get; }
        TileState CurrentLevelState { get; }
        TileState SetCurrentLevelState(Vector2Int levelPlacement);
        void InitializeWorldsPersistence();
        TileState GetTileState(string mapId, Vector2Int coords);
        TileState GetTileState(string mapId, int xCoord, int zCoord);
        GameData GameData { get; }
    }
}
