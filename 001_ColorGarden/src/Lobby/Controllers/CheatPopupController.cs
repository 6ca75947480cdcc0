/*
 * Lets a cheat popup overwrite tuning values of a GameResourcesConfig that is supplied as the
 * controller's argument. The config arrives through SetArg, and the popup is shown on start and
 * hidden on stop. Two popup events end the controller. Submitted copies the popup's fields into
 * the config and completes with a true result. Closed completes with false and leaves the config
 * untouched. The caller reads the outcome from the PopupControllerResult.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Data;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class CheatPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly ICheatPopup _cheatPopup;
        private GameResourcesConfig _gameResourcesConfig;

        public CheatPopupController(ICheatPopup cheatPopup, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _cheatPopup = cheatPopup;
        }

        /// <summary>
        /// The argument must be a GameResourcesConfig; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void SetArg(object arg)
        {
            _gameResourcesConfig = (GameResourcesConfig)arg;
        }

        protected override void OnStart()
        {
            _cheatPopup.SetActive(true);
        }

        protected override void OnStop()
        {
            _cheatPopup.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _cheatPopup.Submitted += CheatPopupOnSubmitButtonClicked;
            _cheatPopup.Closed += CheatPopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _cheatPopup.Submitted -= CheatPopupOnSubmitButtonClicked;
            _cheatPopup.Closed -= CheatPopupOnCloseButtonClicked;
        }

        /// <summary>
        /// All eight fields are written before Complete, so whoever receives the true result sees
        /// the config already updated.
        /// </summary>
        private void CheatPopupOnSubmitButtonClicked()
        {
            _gameResourcesConfig.EnergyTimerPeriod = _cheatPopup.EnergyRespawnTime;
            _gameResourcesConfig.EnergyRewardPerDuration = _cheatPopup.EnergyRewardCount;
            _gameResourcesConfig.MaxEnergyAmount = _cheatPopup.EnergyCap;
            _gameResourcesConfig.HarvestingCoinsPeriod = _cheatPopup.HarvestingRewardPeriod;
            _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod = _cheatPopup.HarvestingUpdateUI;
            _gameResourcesConfig.OfflinePaidCoinsMultiplier = _cheatPopup.HarvestingOfflineRate;
            _gameResourcesConfig.StartCoinsForNewUsers = _cheatPopup.StartNewUserCoins;
            _gameResourcesConfig.StartCoinsPerPeriod = _cheatPopup.InitHarvestingPerMin;
            
            Complete(new PopupControllerResult(this, true));
        }

        private void CheatPopupOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, false));
        }
    }
}
