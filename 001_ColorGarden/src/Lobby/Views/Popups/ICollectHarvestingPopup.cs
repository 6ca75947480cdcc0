/*
 * Harvest reward popup that takes the amount to display and signals a collect backed by an ad.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICollectHarvestingPopup : IView, IPopup
    {
        event Action OnSubmittedWithAd;

        void InitHarvestingAmount(double value);
    }
}
