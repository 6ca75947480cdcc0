/*
 * Shows a popup asking the player to spend energy to colour a tile, with the tile's coordinate
 * given as the argument. Before showing, it looks up the tile in the current map to fill in the
 * energy cost, a preview image and the coordinate. It then shows the popup with the fade. Either
 * button completes the controller with a PopupControllerResult, and stopping hides both popup and
 * fade.
 */
#region

using Assets.Scripts;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class SpentEnergyForColorTilePopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly ISpentEnergyForColorTilePopup _tilePopup;
        private readonly IPopupManager _popupManager;
        private readonly IGameLogicView _gameLogic;
        private readonly ITopPanelView _topPanel;
        private readonly ITileImageProvider _tileProvider;

        /// <summary>
        /// Grid coordinate of the tile, set from the start argument and used for both the tile data
        /// lookup and the preview image lookup.
        /// </summary>
        private Vector2Int _tileCoord;

        public SpentEnergyForColorTilePopupController(
            ISpentEnergyForColorTilePopup tilePopup,
            IPopupManager popupManager,
            IGameLogicView gameLogicView,
            ITopPanelView topPanel,
            ITileImageProvider tileProvider,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _tilePopup = tilePopup;
            _popupManager = popupManager;
            _gameLogic = gameLogicView;
            _topPanel = topPanel;
            _tileProvider = tileProvider;
        }

        protected override void SetArg(object arg)
        {
            // Unboxes the argument, so anything other than a boxed Vector2Int throws, null
            // included.
            _tileCoord = (Vector2Int)arg;
        }

        protected override void OnStart()
        {
            // The popup is filled before activation so it opens with this tile's values.
            InitializeTilePopup(_tilePopup);
            ShowFadeAndPopup(isShown: true);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(isShown: false);
        }

        protected override void AddEventHandlers()
        {
            _tilePopup.Submitted += TilePopupOnSubmitButtonClicked;
            _tilePopup.Closed += TilePopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _tilePopup.Submitted -= TilePopupOnSubmitButtonClicked;
            _tilePopup.Closed -= TilePopupOnCloseButtonClicked;
        }

        private void InitializeTilePopup(ISpentEnergyForColorTilePopup tilePopup)
        {
            var mapData = _gameLogic.GameModel.CurrentMapData;
            // Tile data is looked up by the current map's name and the coordinate; for an argument
            // of (3, 5) this asks for x 3 and y 5 on that map.
            var tileData = _gameLogic.GameModel.GetTileMapData(mapData.Name, _tileCoord.x, _tileCoord.y);
            _tilePopup.SetEnergyCount(tileData.EnergyCost);
            _tilePopup.SetPreviewTileImage(_tileProvider.GetTileImage(mapData.Name, _tileCoord));
            _tilePopup.SetTileCoord(_tileCoord);
        }

        private void ShowFadeAndPopup(bool isShown)
        {
            _tilePopup.SetActive(isShown);

            _popupManager.SetFadeActive(isShown);
        }

        /// <summary>
        /// Submit reports true and close reports false, as with the other popups.
        /// </summary>
        private void TilePopupOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: true));
        }

        private void TilePopupOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, submitted: false));
        }
    }
}
