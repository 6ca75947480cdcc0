/*
 * Drives the block selector panel while a tile is being built. It looks up the tile's data from
 * the game model at the placement passed as its argument. It rebuilds the block buttons whenever
 * the layout height changes, marks blocks completed, and hides the panel when the level completes.
 * A button click either opens the VIP popup for a locked VIP block or selects the block and
 * activates and highlights its tiles.
 */
using System.Collections.Generic;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers;
using Game.BELBEREL_Engine.Scripts.Data;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorController : ControllerBase
    {
        private readonly IBlockSelector _blockSelector;
        private readonly Game.Scripts.Model.GameModel _gameModel;

        private BlockSelectorData _data;
        private TileMapData _tileData;

        public BlockSelectorController(ControllerFactory controllerFactory, IBlockSelector blockSelector, IGameLogicView gameLogicView)
            : base(controllerFactory)
        {
            _gameModel = gameLogicView.GameModel;
            _blockSelector = blockSelector;
        }

        /// <summary>
        /// SetArg must supply a BlockSelectorData before OnStart, which reads the placement from
        /// _data.
        /// </summary>
        protected override void SetArg(object arg)
        {
            _data = arg as BlockSelectorData;
        }
        
        protected override void OnStart()
        {
            // _tileData has to be set here before any TileLayoutChangedEvent arrives, because
            // SetBlockButtons reads it.
            _tileData = _gameModel.GetCurrentTileData(_data.LevelPlacement.x, _data.LevelPlacement.y);
            _blockSelector.SetActiveAnimated(true);
        }

        protected override void OnStop()
        {
            _blockSelector.SetActiveAnimated(false);
            _blockSelector.Clean();
            base.OnStop();
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _blockSelector.BlockButtonClicked += BlockSelectorOnBlockButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _blockSelector.BlockButtonClicked -= BlockSelectorOnBlockButtonClicked;
            base.RemoveEventHandlers();
        }

        /// <summary>
        /// The three events handled here return false without reaching the base handler; every
        /// other event is passed to it.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is LevelCompletedEvent)
            {
                _blockSelector.SetActiveAnimated(false);
                return false;
            }
            
            if (e is TileLayoutChangedEvent tileLayoutChangedEvent)
            {
                SetBlockButtons(tileLayoutChangedEvent.LayoutHeight);
                _blockSelector.SetActiveAnimated(true);
                
                return false;
            }
            
            if (e is BlockCompletedEvent blockCompletedEvent)
            {
                _blockSelector.MarkCompleted(blockCompletedEvent.BlockId);
                return false;
            }
            
            return base.HandleEvent(e);
        }

        /// <summary>
        /// A VIP block opens the VIP popup for players without a subscription and returns when it
        /// closes, without selecting the block.
        /// </summary>
        private async void BlockSelectorOnBlockButtonClicked(int blockId)
        {
            var block = BlockManager.instance.GetBlockData(blockId);
            if (block.IsVIP && !GameManager.instance.IsVIPSubscribed)
            {
                await ControllerExtensions.CreateAndAddController<VipPopupController, ControllerResultBase>(this, "Pressed premium decoration");
                return;
            }
            
            _blockSelector.SelectButton(blockId);
            BlockManager.instance.ActivateTilesByType(block.Id);
            BlockManager.instance.HighlightTilesByType(block.Id);
        }

        private void SetBlockButtons(int height)
        {
            var blockButtonInfos = new List<BlockButtonInfo>();
            // Produces one button per block group key at this height, in the order that
            // GetTileBlocksOrdered returns.
            foreach (var blockGroup in _tileData.GetTileBlocksOrdered(height))
            {
                var block = BlockManager.instance.GetBlockData(blockGroup.Key);

                var isCompleted = BlockManager.instance.IsCompletedBlock(block.Id, height);

                // Height 2 and above costs the tile's DecorationCost. Heights 0 and 1 are free, so
                // height 1 gives a price of 0.
                var price = height >= 2
                    ? _tileData.DecorationCost
                    : 0;

                blockButtonInfos.Add(new BlockButtonInfo
                {
                    BlockData = block,
                    IsCompleted = isCompleted,
                    Price = price
                });
            }

            _blockSelector.SetButtons(blockButtonInfos);
        }
    }
}
