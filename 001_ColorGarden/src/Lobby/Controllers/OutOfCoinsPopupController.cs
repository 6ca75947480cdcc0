/*
 * Displays the out-of-coins popup with the shared fade while the controller runs. It completes
 * with a PopupControllerResult whose Submitted flag says whether the player pressed submit or
 * closed the popup. Showing happens in OnStart and hiding in OnStop, so the popup stays visible
 * until the controller is stopped.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class OutOfCoinsPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly IOutOfCoinsPopup _outOfCoinsPopup;
        private readonly IPopupManager _popupManager;

        public OutOfCoinsPopupController(
            IOutOfCoinsPopup outOfCoinsPopup,
            IPopupManager popupManager,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _outOfCoinsPopup = outOfCoinsPopup;
            _popupManager = popupManager;
        }

        protected override void AddEventHandlers()
        {
            _outOfCoinsPopup.Submitted += OutOfCoinsOnSubmitButtonClicked;
            _outOfCoinsPopup.Closed += OutOfCoinsOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _outOfCoinsPopup.Submitted -= OutOfCoinsOnSubmitButtonClicked;
            _outOfCoinsPopup.Closed -= OutOfCoinsOnCloseButtonClicked;
        }

        protected override void OnStart()
        {
            ShowFadeAndPopup(isShown: true);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(isShown: false);
        }

        /// <summary>
        /// Activating popup and fade in one place keeps the two in step for both show and hide.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _outOfCoinsPopup.SetActive(isShown);

            _popupManager.SetFadeActive(isShown);
        }

        /// <summary>
        /// Submit completes with submitted true.
        /// </summary>
        private void OutOfCoinsOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: true));
        }

        /// <summary>
        /// Closing completes with submitted false, so the caller can tell it apart from a submit.
        /// </summary>
        private void OutOfCoinsOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: false));
        }
    }
}
