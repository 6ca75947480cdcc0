/*
 * Debug panel contract: buttons for ads, reset, coins, energy, VIP and experience raise their own
 * events, and a proxy switch reports an enabled flag with an IPAddress. It also sets the ads
 * button label, shows or hides the panel and displays a proxy IP string.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;
using System.Net;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface IDebugPanelView : IView
    {
        event Action OnDebugButtonClicked;
        event Action OnAdsButtonClicked;

        event Action OnResetButtonClicked;
        event Action OnCoinsButtonClicked;
        event Action OnEnergyButtonClicked;
        event Action OnVipButtonClicked;
        event Action OnExpButtonClicked;
            
        event Action<bool, IPAddress> OnProxyStateChanged;

        string AdsButtonText { set; }

        void SetPanelActive(bool isActive);

        void SetProxyIp(string ip);
    }
}
