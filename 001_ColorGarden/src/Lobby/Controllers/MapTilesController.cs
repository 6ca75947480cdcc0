/*
 * Shows the tile map for a world and handles attempts to access a tile. Started with a MapDto, it
 * shows the tile manager, then loads a world by id, navigates by direction, or leaves the current
 * world alone when NotLoadWorld is set. A tile access that costs energy is checked against current
 * block energy, charged, and followed by an energy view refresh before a SelectTileEvent bubbles
 * up. When energy is short, an out-of-energy popup opens instead. Tile and map-unlock popups
 * raised by the top panel run as child controllers.
 */
using System;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class MapTilesController : ControllerBase
    {
        private readonly IBlockBoxView _blockBoxView;
        private readonly ITopPanelView _topPanelView;
        private readonly IGameLogicView _gameLogicView;

        /// <summary>
        /// Protected so the gallery subclass can read the same argument.
        /// </summary>
        protected MapDto Data;

        /// <summary>
        /// Reads energy from the GameManager singleton and the cap from the top panel view.
        /// </summary>
        private bool IsEnergyEqualOrMoreThenCap => GameManager.instance.GetBlockEnergy().Amount >= _topPanelView.MaxEnergyAmount;

        public MapTilesController(
            IBlockBoxView blockBoxView,
            ITopPanelView topPanelView,
            IGameLogicView gameLogicView,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _blockBoxView = blockBoxView;
            _topPanelView = topPanelView;
            _gameLogicView = gameLogicView;
        }

        protected override void SetArg(object arg)
        {
            Data = arg as MapDto;
        }

        protected override void AddEventHandlers()
        {
            _topPanelView.AttemptTileAccess += TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup += TopPanelOnOpenTilePopup;
            _topPanelView.OpenMapUnlockAnimationPopup += TopPanelOnOpenMapUnlockAnimationPopup;
        }

        protected override void RemoveEventHandlers()
        {
            _topPanelView.AttemptTileAccess -= TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup -= TopPanelOnOpenTilePopup;
            _topPanelView.OpenMapUnlockAnimationPopup -= TopPanelOnOpenMapUnlockAnimationPopup;
        }

        protected override void OnStart()
        {
            TileManager.instance.Show(true);

            if (Data.NotLoadWorld)
            {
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
        }

        protected override void OnStop()
        {
            TileManager.instance.Show(false);
            base.OnStop();
        }

        private void TopPanelViewOnAttemptTileAccess(Vector2Int coords, bool spendEnergy)
        {
            // An access that does not spend energy skips all energy checks and goes straight to
            // the event.
            if (spendEnergy) 
            {
                var tileData = _gameLogicView.GameModel.GetCurrentTileData(coords);
                // When energy is too low, this opens the popup and returns without charging or
                // dispatching the event.
                if (GameManager.instance.GetBlockEnergy().Amount < tileData.EnergyCost)
                {
                    OpenOutOfEnergyPopup();
                    
                    return;
                }

                // Starts the refill timer when this purchase takes energy from at or above the cap
                // to below it. With cap 20, energy 20 and cost 5, energy drops to 15, so the next
                // update date is set EnergyTimerPeriod hours from now. With energy 25 and cost 3,
                // energy stays at 22, above the cap, so no timer starts.
                if (IsEnergyEqualOrMoreThenCap && 
                    GameManager.instance.GetBlockEnergy().Amount - tileData.EnergyCost < _topPanelView.MaxEnergyAmount)
                {
                    _topPanelView.EconomyController.SetEnergyUpdateDate(DateTime.Now.AddHours(_topPanelView.GameResourcesConfig.EnergyTimerPeriod));
                }

                GameManager.instance.BuyTileMap(coords);
                // The new amount is read after BuyTileMap runs, and the tile cost is subtracted
                // from it.
                UpdateEnergyAmount(GameManager.instance.GetBlockEnergy().Amount - tileData.EnergyCost,
                    Assets.Core.LorleNia.Scripts.Meta.BlockEnergyType.TileAccess, "TileAccess", spendEnergy);
            }

            DispatchBubblingEvent(new SelectTileEvent(coords, spendEnergy));
        }

        private async void OpenOutOfEnergyPopup()
        {
            var result = await this.CreateAndAddController<OutOfEnergyPopupController, PopupControllerResult>();
            if(result.IsCompleted && result.Result.Submitted)
            {
                // The payment page controller is started without awaiting its result.
                this.CreateAndAddController<PaymentPageController, ControllerResultBase>("OutOfEnergyPopup/RefillClicked");
            }
        }

        private async void TopPanelOnOpenTilePopup(Vector2Int tileCoord)
        {
            var result = await this.CreateAndAddController<SpentEnergyForColorTilePopupController, PopupControllerResult>(tileCoord);
            if (result.IsCompleted && result.Result.Submitted)
            {
                // Confirmation re-enters the access path with spendEnergy true, so the usual
                // energy checks still apply.
                TopPanelViewOnAttemptTileAccess(tileCoord, true);
            }
        }

        private async void TopPanelOnOpenMapUnlockAnimationPopup(string starsAmount)
        {
            await this.CreateAndAddController<MapUnlockAnimatedPopupController, PopupControllerResult>(starsAmount);
        }

        private void UpdateEnergyAmount(
            int updatedEnergyAmount,
            Assets.Core.LorleNia.Scripts.Meta.BlockEnergyType blockEnergyType,
            string triggeredBy,
            bool spendEnergy = false
        )
        {
            GameManager.instance.UpdateBlockEnergyAmount(updatedEnergyAmount, blockEnergyType, triggeredBy, spendEnergy);
            UpdateEnergyView();
        }

        private void UpdateEnergyView()
        {
            // At or above the cap, the timer text shows Full and the timer is reset to
            // DateTime.MinValue. The amount is updated in every case.
            if (IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.TimeValue = "Full";
                GameManager.instance.UpdateBlockEnergyTimer(DateTime.MinValue);
            }

            _blockBoxView.BlockEnergyAmount = GameManager.instance.GetBlockEnergy().Amount;
        }
    }
}
