/*
 * Shows the VIP popup, hides the currency bar and lobby buttons, tints the gradient, and sends an
 * analytics open event tagged with the trigger string. Either the popup's close or a completed VIP
 * purchase runs the same closing path. That path restores the panels, re-checks the locked map,
 * sends a close event and completes.
 */
#region

using Game.BELBEREL_Engine.Scripts.Common;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class VipPopupController : ControllerWithResultBase
    {
        private readonly IVipPopupView _vipPopupView;
        private readonly IWorldNavigationBarView _worldNavigationBar;
        private readonly IBottomPanelView _bottomPanelView;
        private readonly ITopPanelView _topPanelView;
        private readonly IGameUIManager _gameUIManager;
        private readonly IGameManager _gameManager;
        
        private string _triggeredBy;

        public VipPopupController(
            IVipPopupView vipPopupView,
            IWorldNavigationBarView worldNavigationBar,
            IBottomPanelView bottomPanelView,
            ITopPanelView topPanelView,
            IGameUIManager gameUIManager,
            IGameManager gameManager,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _vipPopupView = vipPopupView;
            _worldNavigationBar = worldNavigationBar;
            _bottomPanelView = bottomPanelView;
            _topPanelView = topPanelView;
            _gameUIManager = gameUIManager;
            _gameManager = gameManager;
        }

        protected override void SetArg(object arg)
        {
            // The argument is cast directly, so a non-string argument throws, while null passes
            // through to the analytics call.
            _triggeredBy = (string)arg;
        }

        protected override void OnStart()
        {
            ShowPopup();
        }

        protected override void AddEventHandlers()
        {
            _vipPopupView.Closed += VipPopupOnClosed;
            // A finished VIP purchase closes the popup the same way the close button does.
            _gameManager.VipPurchaseCompleted += VipPopupOnClosed;
        }
        
        protected override void RemoveEventHandlers()
        {
            _vipPopupView.Closed -= VipPopupOnClosed;
            _gameManager.VipPurchaseCompleted -= VipPopupOnClosed;
        }

        private void ShowPopup()
        {
            _vipPopupView.SetActive(true);
            _topPanelView.ShowCurrencyBar(false);
            _bottomPanelView.UpdateLobbyButtons(false);
            
            // Tints the bottom gradient with the popup view's own gradient.
            _gameUIManager.SetGradientBottomColor(_vipPopupView.Gradient);
            AnalyticsManager.SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction.Open, PurchaseStoreType.VipStore, _triggeredBy);
        }

        
        private void HidePopup()
        {
            _vipPopupView.SetActive(false);
            _topPanelView.ShowCurrencyBar(true);
            _bottomPanelView.UpdateLobbyButtons(true);
            // After the lobby buttons come back, the top panel re-applies its locked-map handling.
            _topPanelView.HandleLockedMap();
            // The close event carries a fixed reason string rather than the opening trigger.
            AnalyticsManager.SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction.Close, PurchaseStoreType.VipStore, "CloseSubscriptionPurchasePopup");
        }

        private void VipPopupOnClosed()
        {
            HidePopup();
            // Hiding comes before completion so the UI is already restored when the result is
            // delivered.
            Complete(new ControllerResultBase(this));
        }
    }
}
