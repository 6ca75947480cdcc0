/*
 * Coin bar view contract: it raises add-coins and collect-harvest clicks, takes write-only coin
 * totals and per-minute rates, shows a collectible amount and readiness, updates a timer and runs
 * collection.
 */
using UnityEngine;
using System;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface ICoinsView
    {
        event Action AddMoreCoinsClicked;
        event Action CollectHarvestedCoinsClicked;

        RectTransform CollectButton { get; }
        double CoinAmount { set; }
        double CoinPerMin { set; }

        void SetReadyToCollect(bool isReadyToCollect);
        void SetReadyToCollectValue(double value);

        void UpdateTimerView(TimeSpan timeSpan);
        void CollectHarvestedCoins();
    }
}
