/*
 * Drives a debug panel view. While started it shows the panel and fills in the proxy setting. Each
 * panel button makes a direct change to game state: adding coins, energy or stars, granting the
 * subscription, toggling ad delivery, or wiping saved prefs. AddEventHandlers and
 * RemoveEventHandlers attach and detach the handlers as one set, so any subscription added in one
 * must be removed in the other. The only state kept here is whether the expanded panel is open.
 */
using ColorGarden.Initialization.Service;
using Game.Scripts.UI.GameTopPanel;
using Infra.Communication;
using Infra.Controllers.Core;
using Infra.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class DebugPanelController : ControllerWithResultBase<ControllerWithResultBase>
    {
        /// <summary>
        /// Step sizes for one button press. Coins are added to the paid-coins amount, energy is
        /// added to block energy and then clamped, and the exp value is passed to AddStars.
        /// </summary>
        private const double CoinsDebugAmount = 1000;
        private const int EnergyDebugAmount = 10;
        private const int ExpDebugAmount = 10;
        
        private readonly IProxyService _proxyService;
        private readonly IDebugPanelView _debugPanel;
        private readonly IGameManager _gameManger;
        private readonly ITopPanelView _topPanel;
        private readonly ILocalStorage _localStorage;
        private readonly ProxyInfoProvider _proxyInfoProvider;
        
        /// <summary>
        /// Tracks the expanded panel, which the debug button toggles. It starts closed for each new
        /// controller instance.
        /// </summary>
        private bool _isPanelOpen = false;

        public DebugPanelController(
            IProxyService proxyService,
            IDebugPanelView debugPanel,
            IGameManager gameManger,
            ITopPanelView topPanel,
            ILocalStorage localStorage,
            ProxyInfoProvider proxyInfoProvider,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _proxyService = proxyService;
            _debugPanel = debugPanel;
            _gameManger = gameManger;
            _topPanel = topPanel;
            _localStorage = localStorage;
            _proxyInfoProvider = proxyInfoProvider;
        }

        protected override void OnStart()
        {
            // The proxy field is filled before the panel is activated, so the panel appears with
            // the current proxy state.
            InitProxy();
            
            _debugPanel.SetActive(true);
        }

        protected override void OnStop()
        {
            _debugPanel.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _debugPanel.OnDebugButtonClicked += DebugPanelOnDebugButtonClicked;
            _debugPanel.OnAdsButtonClicked += DebugPanelOnAdsButtonClicked;
            _debugPanel.OnResetButtonClicked += DebugPanelOnResetButtonClicked;
            _debugPanel.OnCoinsButtonClicked += DebugPanelOnCoinsButtonClicked;
            _debugPanel.OnEnergyButtonClicked += DebugPanelOnEnergyButtonClicked;
            _debugPanel.OnVipButtonClicked += DebugPanelOnVipButtonClicked;
            _debugPanel.OnExpButtonClicked += DebugPanelOnExpButtonClicked;
            _debugPanel.OnProxyStateChanged += DebugPanelOnProxyStateChanged;
        }

        protected override void RemoveEventHandlers()
        {
            _debugPanel.OnDebugButtonClicked -= DebugPanelOnDebugButtonClicked;
            _debugPanel.OnAdsButtonClicked -= DebugPanelOnAdsButtonClicked;
            _debugPanel.OnResetButtonClicked -= DebugPanelOnResetButtonClicked;
            _debugPanel.OnCoinsButtonClicked -= DebugPanelOnCoinsButtonClicked;
            _debugPanel.OnEnergyButtonClicked -= DebugPanelOnEnergyButtonClicked;
            _debugPanel.OnVipButtonClicked -= DebugPanelOnVipButtonClicked;
            _debugPanel.OnExpButtonClicked -= DebugPanelOnExpButtonClicked;
            _debugPanel.OnProxyStateChanged -= DebugPanelOnProxyStateChanged;
        }

        private void InitProxy()
        {
            // An empty string is shown when the proxy is off, so the field follows the enabled
            // flag instead of showing a leftover address.
            _debugPanel.SetProxyIp(_proxyService.Enabled ? _proxyService.Ip : string.Empty);
        }

        /// <summary>
        /// Forwards the view's proxy toggle to the proxy service, passing the address as text.
        /// </summary>
        private void DebugPanelOnProxyStateChanged(bool enabled, System.Net.IPAddress ipAddress) =>
            _proxyService.EnableProxy(enabled, ipAddress.ToString());

        private void DebugPanelOnDebugButtonClicked()
        {
            _isPanelOpen = !_isPanelOpen;
            
            _debugPanel.SetPanelActive(_isPanelOpen);
        }

        private void DebugPanelOnEnergyButtonClicked()
        {
            // Adds the step to current energy and clamps the result to 0..MaxEnergyAmount. For
            // example, 95 with a max of 100 becomes 100, not 105.
            var newEnergyValue = UnityEngine.Mathf.Clamp(_gameManger.GetBlockEnergy().Amount + EnergyDebugAmount, 0, _topPanel.MaxEnergyAmount);
            _topPanel.UpdateEnergyAmount(newEnergyValue, Assets.Core.LorleNia.Scripts.Meta.BlockEnergyType.Link, "Debug test energy");
        }

        private void DebugPanelOnAdsButtonClicked()
        {
            // Flips the ad singleton's Deliver flag, then relabels the button to match the new
            // value.
            var isDeliveringAds = !IronSourceManager.instance.Deliver;
            IronSourceManager.instance.Deliver = isDeliveringAds;

            _debugPanel.AdsButtonText = isDeliveringAds ? "Ads On" : "Ads Off";
        }

        private void DebugPanelOnCoinsButtonClicked()
        {
            // Adds to the Amount of the object that GetPaidCoins returns, then pushes that amount
            // to the top panel.
            var paidCoins = _gameManger.GetPaidCoins();
            paidCoins.Amount += CoinsDebugAmount;
            _topPanel.UpdateCoinsAmount(paidCoins.Amount);
        }

        private void DebugPanelOnVipButtonClicked()
        {
            _gameManger.SetSubscription(true);
        }

        private void DebugPanelOnResetButtonClicked()
        {
            // Deletes every PlayerPrefs key first, then saves player progress.
            UnityEngine.PlayerPrefs.DeleteAll();
            PlayerProgression.SavePlayerProgress();
        }

        private void DebugPanelOnExpButtonClicked()
        {
            _gameManger.AddStars(ExpDebugAmount);
        }
    }
}
