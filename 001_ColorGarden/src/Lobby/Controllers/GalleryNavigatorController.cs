/*
 * Runs gallery mode inside the lobby. On start it launches a navigation bar in gallery mode and a
 * gallery map on the current world, and it hides the lobby buttons. On stop it reverses those view
 * changes. Arrow presses arrive as bubbled SelectMapEvent events, and each one replaces the
 * gallery map child with one that navigates in the chosen direction. Closing the gallery view is
 * passed upward as ShowGalleryEvent(false).
 */
using Assets.Scripts;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using ColorGarden.Lobby.Views;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class GalleryNavigatorController : ControllerBase
    {
        private readonly IBottomPanelView _bottomPanelView;
        private readonly ITopPanelView _topPanelView;
        private readonly IWorldNavigationBarView _worldNavigationBar;
        private readonly IGameLogicView _gameLogicView;
        private readonly IGalleryView _galleryView;

        /// <summary>
        /// The current gallery map child, kept so it can be removed before a replacement is
        /// started.
        /// </summary>
        private GalleryMapController _galleryMapController;

        public GalleryNavigatorController(
            IBottomPanelView bottomPanelView,
            ITopPanelView topPanelView,
            IWorldNavigationBarView worldNavigationBar,
            IGameLogicView gameLogicView,
            IGalleryView galleryView,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _bottomPanelView = bottomPanelView;
            _topPanelView = topPanelView;
            _worldNavigationBar = worldNavigationBar;
            _gameLogicView = gameLogicView;
            _galleryView = galleryView;
        }

        protected override void OnStart()
        {
            CreateAndStart<MapSelectorController>(true);
            var name = _gameLogicView.GameModel.CurrentMapData.Name;
            // NotLoadWorld is set so the world already loaded is displayed without reloading. The
            // Id is the current map's name.
            _galleryMapController = CreateAndStart<GalleryMapController>(new MapDto { Id = name, NotLoadWorld = true });
            _bottomPanelView.UpdateLobbyButtons(false);
            _worldNavigationBar.IsGallery = true;
            // HandleLockedMap is called on both start and stop, after IsGallery changes, so the
            // top panel re-evaluates the locked-map state for each mode.
            _topPanelView.HandleLockedMap();
        }

        protected override void OnStop()
        {
            _bottomPanelView.UpdateLobbyButtons(true);
            _worldNavigationBar.IsGallery = false;
            _topPanelView.HandleLockedMap();
        }

        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case SelectMapEvent selectMapEvent:
                    if (_galleryMapController != null)
                    {
                        RemoveController(_galleryMapController);
                    }

                    _galleryMapController = CreateAndStart<GalleryMapController>(new MapDto { Direction = selectMapEvent.Direction });
                    // Returning true marks the event as handled, so it is not passed to the base
                    // handler.
                    return true;
            }

            return base.HandleEvent(e);
        }

        protected override void AddEventHandlers()
        {
            _galleryView.Closed += GalleryViewOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _galleryView.Closed -= GalleryViewOnClosed;
        }

        private void GalleryViewOnClosed()
        {
            // Bubbles up to LobbyController, which removes this controller and starts the map
            // navigator.
            DispatchBubblingEvent(new ShowGalleryEvent(false));
        }
    }
}
