/*
 * Runs the animated map unlock popup as a child controller that yields a PopupControllerResult. It
 * passes the required stars text into the popup, shows it and plays its open animation. The unlock
 * effect is switched on when the animation starts and off when the popup closes. Closing always
 * completes the controller with a submitted result.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class MapUnlockAnimatedPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly IMapUnlockAnimatedPopup _mapUnlockAnimatedPopup;
        private readonly IMapUnlockEffect _mapUnlockEffect;
        private readonly IPopupManager _popupManager;
        public string _requiredStarsAmount;

        public MapUnlockAnimatedPopupController(
            IMapUnlockAnimatedPopup mapUnlockAnimatedPopup,
            IMapUnlockEffect mapUnlockEffect,
            IPopupManager popupManager,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _mapUnlockAnimatedPopup = mapUnlockAnimatedPopup;
            _popupManager = popupManager;
            _mapUnlockEffect = mapUnlockEffect;
        }

        protected override void SetArg(object arg)
        {
            // The argument must be a string or null; any other type makes the cast throw.
            _requiredStarsAmount = (string)arg;
        }

        protected override void AddEventHandlers()
        {
            _mapUnlockAnimatedPopup.Closed += MapUnlockAnimatedPopupOnAnimationCompleted;
            _mapUnlockAnimatedPopup.AnimationStarted += MapUnlockAnimatedPopupOnAnimationStarted;
        }

        protected override void RemoveEventHandlers()
        {
            _mapUnlockAnimatedPopup.Closed -= MapUnlockAnimatedPopupOnAnimationCompleted;
            _mapUnlockAnimatedPopup.AnimationStarted -= MapUnlockAnimatedPopupOnAnimationStarted;
        }

        protected override void OnStart()
        {
            // The stars text is assigned before the popup is activated and animated.
            _mapUnlockAnimatedPopup.StarsAmount = _requiredStarsAmount;
            _mapUnlockAnimatedPopup.SetActive(true);
            _mapUnlockAnimatedPopup.PlayOpenAnimation();
        }

        protected override void OnStop()
        {
            _mapUnlockAnimatedPopup.SetActive(false);
        }

        private void MapUnlockAnimatedPopupOnAnimationStarted()
        {
            _mapUnlockEffect.SetEffectActive(true);
        }

        private void MapUnlockAnimatedPopupOnAnimationCompleted()
        {
            _mapUnlockEffect.SetEffectActive(false);
            // The effect is turned off before completing, so it does not stay on after the popup.
            Complete(new PopupControllerResult(this, true));
        }
    }
}
