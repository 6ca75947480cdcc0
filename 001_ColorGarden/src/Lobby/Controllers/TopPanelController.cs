/*
 * Shows the top panel while running and starts child controllers for the block box and the coins,
 * plus a debug panel in debug mode. It also answers a CollectHarvestEvent raised by its children
 * by opening the harvest collection popup.
 */
#region

using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelController : ControllerBase
    {
        private readonly ITopPanelView _topPanelView;

        public TopPanelController(
            ITopPanelView topPanelView,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _topPanelView = topPanelView;
        }

        protected override void OnStart()
        {
            _topPanelView.SetActive(true);

            CreateAndStart<TopPanelBlockBoxController>();
            CreateAndStart<TopPanelCoinsController>();

            // The instance is checked first so that DebugMode is read only when a configuration
            // exists.
            if (GameConfiguration.instance != null && GameConfiguration.DebugMode)
            {
                CreateAndStart<DebugPanelController>();
            }
        }

        protected override void OnStop()
        {
            _topPanelView.SetActive(false);
        }

        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case CollectHarvestEvent _:
                    CollectHarvest();
                    // Returning true reports the event as handled; every other event goes to the
                    // base handler.
                    return true;
            }

            return base.HandleEvent(e);
        }
        
        private void CollectHarvest()
        {
            this.CreateAndAddController<CollectHarvestingPopupController, ControllerResultBase>();
        }
    }
}
