/*
 * Turns the coins view's two buttons into actions. Adding coins opens the payment page tagged with
 * this panel's source string, and collecting harvested coins raises a CollectHarvestEvent.
 * TopPanelController, which starts this controller, handles that event by opening the harvest
 * popup.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelCoinsController : ControllerBase
    {
        const string StoreFrom = "TopPanel/AddMoreCoinsButtonClicked";

        private readonly ICoinsView _coinsView;

        public TopPanelCoinsController(
            ICoinsView coinsView,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _coinsView = coinsView;
        }

        protected override void OnStart() { }

        protected override void AddEventHandlers()
        {
            _coinsView.AddMoreCoinsClicked += CoinsViewOnAddMoreCoinsClicked;
            _coinsView.CollectHarvestedCoinsClicked += CoinsViewOnCollectHarvestedCoinsClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _coinsView.AddMoreCoinsClicked -= CoinsViewOnAddMoreCoinsClicked;
            _coinsView.CollectHarvestedCoinsClicked -= CoinsViewOnCollectHarvestedCoinsClicked;
        }
        
        private void CoinsViewOnAddMoreCoinsClicked()
        {
            // This is not awaited, so the click handler returns without waiting for the payment
            // page to finish.
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(arg: StoreFrom);
        }

        private void CoinsViewOnCollectHarvestedCoinsClicked()
        {
            // The event travels up to the parent instead of the popup being opened here.
            DispatchBubblingEvent(new CollectHarvestEvent());
        }
    }
}
