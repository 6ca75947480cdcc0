/*
 * Contract for the world view: it raises tile-load requests with coordinates and a flag, exposes
 * the GameModel, navigates left or right, and reports finished decorations and reached star
 * prizes.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts
{
    public interface IGameLogicView
    {
        event Action<Vector2Int, bool> LoadTileRequest;

        GameModel GameModel { get; }

        void NavigateWorld(NavigationButtonSign direction);
        void TriggerDecorationsComplete();
        void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock);
    }
}
