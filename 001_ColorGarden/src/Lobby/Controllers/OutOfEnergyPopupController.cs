/*
 * Runs the out-of-energy popup: OnStart shows it over the popup manager's fade, either button
 * completes the controller with a PopupControllerResult, and OnStop hides popup and fade again.
 * The result's Submitted flag is true for the submit button and false for close.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class OutOfEnergyPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly IOutOfEnergyPopup _outOfEnergyPopup;
        private readonly IPopupManager _popupManager;
        
        public OutOfEnergyPopupController(
            IOutOfEnergyPopup outOfEnergyPopup,
            IPopupManager popupManager,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _outOfEnergyPopup = outOfEnergyPopup;
            _popupManager = popupManager;
        }

        protected override void OnStart()
        {
            ShowFadeAndPopup(isShown: true);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(isShown: false);
        }

        protected override void AddEventHandlers()
        {
            _outOfEnergyPopup.Submitted += OutOfEnergyOnSubmitButtonClicked;
            _outOfEnergyPopup.Closed += OutOfEnergyOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _outOfEnergyPopup.Submitted -= OutOfEnergyOnSubmitButtonClicked;
            _outOfEnergyPopup.Closed -= OutOfEnergyOnCloseButtonClicked;
        }
        
        /// <summary>
        /// One flag drives both popup and fade, so stopping the controller always removes the fade
        /// this popup turned on.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _outOfEnergyPopup.SetActive(isShown);

            _popupManager.SetFadeActive(isShown);
        }
        
        /// <summary>
        /// Neither handler changes game state; they only report which button was pressed through
        /// the result.
        /// </summary>
        private void OutOfEnergyOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: true));
        }

        /// <summary>
        /// Close maps to submitted false.
        /// </summary>
        private void OutOfEnergyOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: false));
        }
    }
}
