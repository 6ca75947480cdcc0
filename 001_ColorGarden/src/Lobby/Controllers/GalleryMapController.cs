/*
 * A gallery variant of the map tiles controller. When started, it either shows the gallery at
 * once, or first loads a world, waits for the floating block fade, and then shows the gallery.
 * Stopping it hides the gallery.
 */
using System;
using System.Threading.Tasks;
using Assets.Scripts;
using ColorGarden.Lobby.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class GalleryMapController : MapTilesController
    {
        private readonly IGameLogicView _gameLogicView;
        private readonly IGalleryView _galleryView;
        private readonly IFloatingBlockView _floatingBlockView;
        
        public GalleryMapController(
            IBlockBoxView blockBoxView, 
            ITopPanelView topPanelView,
            IGameLogicView gameLogicView,
            IGalleryView galleryView,
            IFloatingBlockView floatingBlockView,
            ControllerFactory controllerFactory) 
            : base(blockBoxView, topPanelView, gameLogicView, controllerFactory)
        {
            _gameLogicView = gameLogicView;
            _galleryView = galleryView;
            _floatingBlockView = floatingBlockView;
        }

        /// <summary>
        /// Replaces the base OnStart and OnStop without calling them, so the tile manager is not
        /// shown or hidden here. With NotLoadWorld the world already on screen is reused. Otherwise
        /// an Id loads that world, and a null Id navigates by Direction.
        /// </summary>
        protected override async void OnStart()
        {
            if (Data.NotLoadWorld)
            {
                _galleryView.SetActive(true);
                
                return;
            }

            if (Data.Id != null)
            {
                _gameLogicView.GameModel.LoadWorld(Data.Id);
            }
            else
            {
                _gameLogicView.NavigateWorld(Data.Direction);
            }

            try
            {
                // The delay is tied to StopToken. If the controller stops mid-fade, the
                // cancellation returns early and the gallery is not activated.
                await Task.Delay(TimeSpan.FromSeconds(_floatingBlockView.FadeTime), StopToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            _galleryView.SetActive(true);
        }

        protected override void OnStop()
        {
            _galleryView.SetActive(false);
        }
    }
}
