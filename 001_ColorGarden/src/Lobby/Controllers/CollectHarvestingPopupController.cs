/*
 * Runs the popup that offers the player coins harvested over a period, either plainly or through
 * an ad. On start it shows the popup together with the popup manager's fade and fills in the
 * amount read from the top panel's economy controller; on stop it hides both. Each of the three
 * popup events completes the controller with a plain ControllerResultBase. Only the two submit
 * events then ask the economy controller to collect, passing true on the ad path and false
 * otherwise.
 */
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectHarvestingPopupController : ControllerWithResultBase
    {
        private readonly ICollectHarvestingPopup _collectPopup;
        private readonly ITopPanelView _topPanelView;
        private readonly IPopupManager _popupManager;
        
        public CollectHarvestingPopupController(ITopPanelView topPanelView, ICollectHarvestingPopup collectPopup,
            IPopupManager popupManager, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _topPanelView = topPanelView;
            _collectPopup = collectPopup;
            _popupManager = popupManager;
        }

        protected override void OnStart()
        {
            ShowFadeAndPopup(true);
            _collectPopup.InitHarvestingAmount(_topPanelView.EconomyController.GetHarvestedCoinsAmountPerPeriod(false));
        }
        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
        }

        protected override void AddEventHandlers()
        {
            _collectPopup.Submitted += CollectHarvestingPopupOnCollected;
            _collectPopup.OnSubmittedWithAd += CollectHarvestingWithAdPopupOnCollected;
            _collectPopup.Closed += CollectHarvestingPopupOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _collectPopup.Submitted -= CollectHarvestingPopupOnCollected;
            _collectPopup.OnSubmittedWithAd -= CollectHarvestingWithAdPopupOnCollected;
            _collectPopup.Closed -= CollectHarvestingPopupOnClosed;
        }

        private void ShowFadeAndPopup(bool isShown)
        {
            _collectPopup.SetActive(isShown);
            _popupManager.SetFadeActive(isShown);
        }
        
        /// <summary>
        /// Complete is called before collecting; this handler differs from the ad handler only in
        /// the false flag.
        /// </summary>
        private void CollectHarvestingPopupOnCollected()
        {
            Complete(new ControllerResultBase(this));
            _topPanelView.EconomyController.CollectHarvestedCoins(false);
        }

        private void CollectHarvestingWithAdPopupOnCollected()
        {
            Complete(new ControllerResultBase(this));
            _topPanelView.EconomyController.CollectHarvestedCoins(true);
        }
        
        /// <summary>
        /// Closing completes the controller without calling CollectHarvestedCoins.
        /// </summary>
        private void CollectHarvestingPopupOnClosed()
        {
            Complete(new ControllerResultBase(this));
        }
    }
}
