/*
 * Listens to the block box view's add-more button and opens the payment page. It passes a fixed
 * source string that PaymentPageController forwards to the store's Open call.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelBlockBoxController : ControllerBase
    {
        /// <summary>
        /// Identifies this button as the trigger; the coins panel uses a different string.
        /// </summary>
        const string StoreFrom = "TopPanel/AddMoreEnergyButtonClicked";

        private readonly IBlockBoxView _blockBoxView;
        
        public TopPanelBlockBoxController(IBlockBoxView blockBoxView, ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _blockBoxView = blockBoxView;
        }

        protected override void OnStart() { }

        protected override void AddEventHandlers()
        {
            _blockBoxView.AddMoreCoinsClicked += BlockBoxViewOnAddMoreCoinsClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _blockBoxView.AddMoreCoinsClicked -= BlockBoxViewOnAddMoreCoinsClicked;
        }
        
        private void BlockBoxViewOnAddMoreCoinsClicked()
        {
            // The returned task is not awaited, so the handler does not wait for the payment page
            // to finish.
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(arg: StoreFrom);
        }
    }
}
