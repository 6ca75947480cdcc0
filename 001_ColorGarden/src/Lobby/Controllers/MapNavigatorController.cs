/*
 * Runs normal map browsing. On start it launches a non-gallery navigation bar and a map tiles
 * child for the starting world, and it may offer a map unlock popup. Each bubbled SelectMapEvent
 * replaces the tiles child with one that navigates in the given direction. The starting world
 * comes from saved progress first, then the current map, then the first map in the game data.
 */
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using System.Linq;

namespace ColorGarden.Lobby.Controllers
{
    public class MapNavigatorController : ControllerBase
    {
        private readonly IGameLogicView _gameLogicView;
        private readonly ITopPanelView _topPanelView;

        private MapTilesController _mapTilesController;
        private MapNavigatorData _data;

        public MapNavigatorController(
            IGameLogicView gameLogicView,
            ITopPanelView topPanelView,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _gameLogicView = gameLogicView;
            _topPanelView = topPanelView;
        }

        protected override void SetArg(object arg)
        {
            _data = arg as MapNavigatorData;
        }

        protected override void OnStart()
        {
            CreateAndStart<MapSelectorController>(false);
            _mapTilesController = CreateAndStart<MapTilesController>(GetMapData());

            // The popup opens only when the lobby asked for the check and the top panel singleton
            // reports a next world to unlock.
            if (_data.CheckNewWorld && TopPanelView.instance.NextUnlockWorld != null)
            {
                ShowMapUnlockPopup();
            }
        }

        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case SelectMapEvent selectMapEvent:
                    if (_mapTilesController != null)
                    {
                        RemoveController(_mapTilesController);
                    }

                    _mapTilesController = CreateAndStart<MapTilesController>(new MapDto { Direction = selectMapEvent.Direction });
                    return true;
            }

            return base.HandleEvent(e);
        }

        private async void ShowMapUnlockPopup()
        {
            var mapToBeUnlocked = TopPanelView.instance.NextUnlockWorld.MapName;
            // Awaits the popup. The world is loaded only if the popup completed and was submitted,
            // using the map id from the injected top panel view.
            var result = await this.CreateAndAddController<MapUnlockPopupController, PopupControllerResult>(mapToBeUnlocked);

            if (result.IsCompleted && result.Result.Submitted)
            {
                _gameLogicView.GameModel.LoadWorld(_topPanelView.NextUnlockWorld.MapId);
            }
        }

        private MapDto GetMapData()
        {
            var playerProgressData = PlayerProgression.GetPlayerProgress();
            if (playerProgressData.LastMapPlayed != null)
            {
                // The last played map takes priority. NotLoadWorld is the inverse of ReloadWorld,
                // so with ReloadWorld false the world already on screen is kept.
                return new MapDto { Id = playerProgressData.LastMapPlayed, NotLoadWorld = !_data.ReloadWorld };
            }

            var mapModel = _gameLogicView.GameModel.CurrentMapData;
            var maps = _gameLogicView.GameModel.GameData.maps;

            // Looks up the current map by name in the game data. If there is no current map or no
            // match, the first map is used, so the map list must not be empty or First throws.
            var map = mapModel != null
                ? maps.FirstOrDefault(m => m.id == mapModel.Name)
                : maps.First();
            map ??= maps.First();

            return new MapDto { Id = map.id, NotLoadWorld = !_data.ReloadWorld };
        }
    }
}
