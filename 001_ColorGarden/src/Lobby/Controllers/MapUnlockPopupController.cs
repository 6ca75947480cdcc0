/*
 * Shows a map unlock popup labelled with a world name, together with the popup manager's fade. It
 * completes with a PopupControllerResult when the player submits or closes the popup. Stopping the
 * controller hides both popup and fade again.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using Assets.Scripts;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class MapUnlockPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly IMapUnlockPopup _mapUnlockPopup;
        private readonly IPopupManager _popupManager;
        private readonly IGameLogicView _gameLogicView;
        private readonly ITopPanelView _topPanelView;
        
        private string _worldName;
        
        public MapUnlockPopupController(
            IMapUnlockPopup mapUnlockPopup,
            IPopupManager popupManager,
            IGameLogicView gameLogicView,
            ITopPanelView topPanelView,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _mapUnlockPopup = mapUnlockPopup;
            _popupManager = popupManager;
            _gameLogicView = gameLogicView;
            _topPanelView = topPanelView;
        }

        /// <summary>
        /// The argument is cast directly, so a non-string argument throws, while a null argument
        /// leaves the label null.
        /// </summary>
        protected override void SetArg(object arg)
        {
            _worldName = (string)arg;
        }

        protected override void OnStart()
        {
            // The label is set before the popup is activated so that it appears with the new name.
            _mapUnlockPopup.WorldNameLabel = _worldName;
            ShowFadeAndPopup(isShown: true);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(isShown: false);
        }

        protected override void AddEventHandlers()
        {
            _mapUnlockPopup.Submitted += MapUnlockPopupOnSubmitButtonClicked;
            _mapUnlockPopup.Closed += MapUnlockPopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _mapUnlockPopup.Submitted -= MapUnlockPopupOnSubmitButtonClicked;
            _mapUnlockPopup.Closed -= MapUnlockPopupOnCloseButtonClicked;
        }

        /// <summary>
        /// Switches popup and fade together so the fade is shown only while this popup is.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _mapUnlockPopup.SetActive(isShown);
            _popupManager.SetFadeActive(isShown);
        }

        /// <summary>
        /// Submit completes with submitted true and the close handler below reports false, so the
        /// caller can tell acceptance from dismissal.
        /// </summary>
        private void MapUnlockPopupOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: true));
        }

        private void MapUnlockPopupOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: false));
        }
    }
}
