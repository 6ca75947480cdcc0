/*
 * Opens the VIP popup whenever any of the injected dispatchers raises VipPopupShown, and passes on
 * the string that says what triggered it.
 */
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using System.Collections.Generic;

namespace ColorGarden.Lobby.Controllers
{
    public class VipController : ControllerBase
    {
        private readonly IList<IVipPopupEvent> _vipPopupEventDispatchers;

        public VipController(
            IList<IVipPopupEvent> vipPopupEventDispatchers,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _vipPopupEventDispatchers = vipPopupEventDispatchers;
        }

        protected override void OnStart() { }

        protected override void AddEventHandlers()
        {
            // Every dispatcher in the list gets the same handler; with an empty list, no popup is
            // ever opened from here.
            foreach (var vipPopupEventDispatcher in _vipPopupEventDispatchers)
            {
                vipPopupEventDispatcher.VipPopupShown += TopPanelViewOnShowVipPopup;
            }
        }

        protected override void RemoveEventHandlers()
        {
            foreach (var vipPopupEventDispatcher in _vipPopupEventDispatchers)
            {
                vipPopupEventDispatcher.VipPopupShown -= TopPanelViewOnShowVipPopup;
            }
        }
        
        private void TopPanelViewOnShowVipPopup(string triggerBy)
        {
            // The returned task is not awaited, so the handler does not wait for the popup to
            // close.
            this.CreateAndAddController<VipPopupController, ControllerResultBase>(arg: triggerBy);
        }
    }
}
