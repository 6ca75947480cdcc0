/*
 * Top panel contract bridging tiles and currencies: it raises tile access attempts (coordinates
 * plus a flag), tile popup and map-unlock popup requests, and exposes the next world to unlock,
 * the economy controller, resource config and maximum energy. Callers can toggle it and the
 * currency bar, handle a locked map, request tile access with or without spending energy, and push
 * new coin and energy amounts tagged with energy type and trigger source.
 */
using System;
using Core.LorleNia.Scripts.Engine;
using UnityEngine;
using Assets.Core.LorleNia.Scripts.Meta;
using Game.Scripts.Data;
using Game.Scripts.Game;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface ITopPanelView
    {
        event Action<Vector2Int, bool> AttemptTileAccess;
        event Action<Vector2Int> OpenTilePopup;
        event Action<string> OpenMapUnlockAnimationPopup;
        WorldState NextUnlockWorld { get; }
        EconomyController EconomyController { get; }
        GameResourcesConfig GameResourcesConfig { get; }
        int MaxEnergyAmount { get; }

        void SetActive(bool value);

        void HandleLockedMap();

        void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy);

        void ShowCurrencyBar(bool show);

        void UpdateCoinsAmount(double coinsAmount);

        void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy);
    }
}
