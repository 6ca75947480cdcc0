/*
 * Runs one play session on a single tile. It builds the tile's blocks, colours a block on each
 * click, moves up row by row, awards stars and reports analytics. The session ends when the back
 * button is pressed or a VIP purchase completes. OnStart starts the child controllers and calls
 * Initialize, which needs _data already set by SetArg. Progress lives in the shared GameModel:
 * CurrentYHeight is the current row and CurrentTiles counts the blocks still to colour in it.
 * Reaching row 2 triggers the base-level finish, and the tile is done when CurrentYHeight equals
 * the level Height.
 */
using Assets.Core.LorleNia.Scripts.Meta;
using Assets.Scripts;
using ColorGarden.Api;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Player;
using Core.Utils;
using Game;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.CustomViews;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using Infra.Utils;
using static Infra.Utils.InfraLogger;

namespace ColorGarden.TileBuilder
{
    public class TileBuilderController : ControllerWithResultBase<TileBuilderResult>
    {
        private readonly GameModel _gameModel;
        private readonly IGameLogicView _gameLogicView;
        private readonly IGameUIManager _gameUiManager;
        private readonly IGameManager _gameManager;
        private readonly ITileProgressView _tileProgressView;
        private readonly ITileBackButtonView _tileBackButtonView;
        private readonly IPanner _panner;
        private readonly IResetPositionButtonView _resetPositionButtonView;
        private readonly IUserDataService _userDataService;
        
        /// <summary>
        /// Set by SetArg; it supplies LevelPlacement and SpendEnergy and must be present before
        /// OnStart runs.
        /// </summary>
        private TileBuilderData _data;
        /// <summary>
        /// realtimeSinceStartup taken in Initialize; it is subtracted on exit to give PlayLength in
        /// seconds.
        /// </summary>
        private float _startPlayTime;
        /// <summary>
        /// Becomes true on the first coloured block; only then does leaving send play analytics and
        /// save progress.
        /// </summary>
        private bool _isColored;

        /// <summary>
        /// Per-session counters, reset in Initialize and reported in the tile-played analytics.
        /// </summary>
        private int _earnedStarsPerPlaySession;
        private double _coinsSpendPerPlaySession;

        public TileBuilderController(ControllerFactory controllerFactory, IGameLogicView gameLogicView, IGameUIManager gameUiManager, IGameManager gameManager, ITileProgressView tileProgressView, ITileBackButtonView tileBackButtonView, IPanner panner, IResetPositionButtonView resetPositionButtonView, IUserDataService userDataService) : base(controllerFactory)
        {
            _gameModel = gameLogicView.GameModel;
            _gameLogicView = gameLogicView;
            _gameUiManager = gameUiManager;
            _gameManager = gameManager;
            _tileProgressView = tileProgressView;
            _tileBackButtonView = tileBackButtonView;
            _panner = panner;
            _resetPositionButtonView = resetPositionButtonView;
            _userDataService = userDataService;
        }

        protected override void OnStart()
        {
            CreateAndStart<TopPanelController>();
            CreateAndStart<BlockSelectorController>(new BlockSelectorData(_data.LevelPlacement));
            CreateAndStart<TileController>();
            CreateAndStart<ShareTileController>();
            CreateAndStart<SaveDataController>();

            _tileProgressView.SetActive(true);
            _tileBackButtonView.SetActiveAnimated(true);

            Initialize();
        }

        protected override void OnStop()
        {
            _tileProgressView.SetActive(false);
            _tileBackButtonView.SetActiveAnimated(false);
            _gameUiManager.ExitGame();
            _gameUiManager.ShowDecorationHint(false);
            _resetPositionButtonView.SetActiveAnimated(false);
            BlockManager.instance.Show(false);
            base.OnStop();
        }

        protected override void SetArg(object arg)
        {
            _data = (TileBuilderData)arg;
        }

        #region EventHandlers
        
        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _gameUiManager.StarArrived += GameUiManagerOnStarArrived;
            _tileBackButtonView.Clicked += TileBackButtonViewOnClicked;
            _resetPositionButtonView.Clicked += ResetPositionButtonViewOnClicked;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
        }

        protected override void RemoveEventHandlers()
        {
            _gameUiManager.StarArrived -= GameUiManagerOnStarArrived;
            _tileBackButtonView.Clicked -= TileBackButtonViewOnClicked;
            _resetPositionButtonView.Clicked -= ResetPositionButtonViewOnClicked;
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
            // Base handlers are added first and removed last, so the two methods mirror each
            // other.
            base.RemoveEventHandlers();
        }

        private void GameManagerOnVipPurchaseCompleted()
        {
            // A completed VIP purchase ends the session with the same empty result as the back
            // button, but sends no analytics and saves nothing.
            Complete(new TileBuilderResult());
        }

        #endregion

        private void Initialize()
        {
            GameUIManager.instance.SetState(ScreenStates.Game);
            _startPlayTime = UnityEngine.Time.realtimeSinceStartup;
            _isColored = false;

            _earnedStarsPerPlaySession = 0;
            _coinsSpendPerPlaySession = 0;

            TileMapData tileData = _gameModel.GetCurrentTileData(_data.LevelPlacement.x, _data.LevelPlacement.y);
            // The level state for the same placement supplies CompletedHight, which becomes
            // CurrentYHeight just below.
            TileState tileState = _gameModel.SetCurrentLevelState(_data.LevelPlacement);

            // Unsubscribing before subscribing keeps one handler per event even if Initialize runs
            // again on the same BlockManager instance; pointer-down and click both go to
            // OnBlockClicked.
            BlockManager.instance.BlockPointerDown -= OnBlockClicked;
            BlockManager.instance.BlockClicked -= OnBlockClicked;
            BlockManager.instance.BuildAllBlocksForTile(tileData, tileState);
            BlockManager.instance.BlockPointerDown += OnBlockClicked;
            BlockManager.instance.BlockClicked += OnBlockClicked;
            BlockManager.instance.Show(true);
            _gameModel.CurrentYHeight = tileState.CompletedHight;

            bool allRowLevelsCompleted = AllRowLevelsCompleted();
            if (!allRowLevelsCompleted)
            {
                // Resumes the current row with only its remaining blocks; if that count is already
                // 0, CheckLevelComplete advances at once, exactly as it would after a last click.
                _gameModel.CurrentTiles = _gameModel.GetCurrentLevelAllRemainingBlocksForHeightLevel(_gameModel.CurrentYHeight);
                CheckLevelComplete();
                // CompletedHight above 1 means the base rows are done, so the decoration hint is
                // shown.
                if (tileState.CompletedHight > 1)
                {
                    _gameUiManager.ShowDecorationHint(true);
                }
            }

            // A finished tile reports layout height 2, otherwise the resumed row; for example,
            // Height 4 with CompletedHight 4 gives 2, and CompletedHight 3 gives 3.
            DispatchDivingEvent(new TileLayoutChangedEvent(allRowLevelsCompleted ? 2 : tileState.CompletedHight));

            // Stars already earned are shown without animation; stars arriving later animate
            // through GameUiManagerOnStarArrived.
            _tileProgressView.AddStars(_gameModel.CurrentLevelState.EarnedStars, false);
            _tileProgressView.SetStarsProgress(_gameModel.CalculateStarProgression());
            GameUIManager.instance.updateAllStars();

            _panner.EnteredGameMode();
            _resetPositionButtonView.SetActiveAnimated(true);
            
            SendTileStartedAnalytics(_data.SpendEnergy);
        }

        private void SendTileStartedAnalytics(bool spendEnergy)
        {
            AnalyticsManager.SendTileStartedEvent(new TileStartedEventData()
            {
                MapId = _gameModel.CurrentMapDescription.id,
                TileCost = spendEnergy ? _gameModel.CurrenLevelData.EnergyCost : 0,
                TileId = _gameModel.CurrentLevelState.GetTileStateKey(),
                IsVip = _gameModel.CurrenLevelData.IsVIP,
            });
        }

        private void SendTilePlayedAnalytics()
        {
            TilePlayedAnalytics analyticsData = new TilePlayedAnalytics();
            analyticsData.StarsWon = _earnedStarsPerPlaySession;
            analyticsData.MapId = _gameModel.CurrentMapDescription.id;
            analyticsData.TotalStarsWon = _gameModel.CurrentLevelState.EarnedStars;
            analyticsData.MissingBlockAmount = GetMissingBlocksAmount();
            analyticsData.PlayLength = UnityEngine.Time.realtimeSinceStartup - _startPlayTime;
            analyticsData.MissingBlocks = _gameModel.GetMissingBlocks(_gameModel.CurrentLevelState, _gameModel.CurrenLevelData);
            analyticsData.TileId = _gameModel.CurrentLevelState.GetTileStateKey();
            analyticsData.IsVip = _gameModel.CurrenLevelData.IsVIP;
            analyticsData.CoinsSpend = _coinsSpendPerPlaySession;
            // A tile counts as finished only with all 3 stars.
            analyticsData.IsFinished = _gameModel.CurrentLevelState.EarnedStars == 3;

            // Side effect: this adds the session's coins to the tile state on every call, so it
            // must run once per session; the back-button handler is its only caller.
            _gameModel.CurrentLevelState.CoinsSpent += _coinsSpendPerPlaySession;

            AnalyticsManager.SendTilePlayedEvent(analyticsData);
        }

        /// <summary>
        /// Sums the remaining blocks over rows 0 to Height-1; for example, Height 3 with 0, 2 and 5
        /// remaining gives 7.
        /// </summary>
        private int GetMissingBlocksAmount()
        {
            int sum = 0;
            for (int i = 0; i < _gameModel.CurrenLevelData.Height; i++)
            {
                sum += _gameModel.GetCurrentLevelAllRemainingBlocksForHeightLevel(i);
            }
            return sum;
        }

        /// <summary>
        /// Acts only once the current row is empty. Row 2 is checked before the all-rows test, so a
        /// level of Height 2 still goes through BaseLevelFinished. Otherwise a finished tile fires
        /// the completion events, and any other row has its blocks shown and CurrentTiles reset to
        /// its full block count.
        /// </summary>
        private void CheckLevelComplete()
        {
            if (_gameModel.CurrentTiles == 0)
            {
                if (_gameModel.CurrentYHeight == 2)
                {
                    BaseLevelFinished();
                    return;
                }
                
                if (AllRowLevelsCompleted())
                {
                    DispatchDivingEvent(new LevelCompletedEvent());
                    _gameLogicView.TriggerDecorationsComplete();
                    _gameUiManager.ShowDecorationHint(false);
                    return;
                }
                
                BlockManager.instance.SetRowVisibility(_gameModel.CurrentYHeight, true);
                _gameModel.CurrentTiles = _gameModel.GetAllBlocksForHeightLevel(_gameModel.CurrentYHeight, _gameModel.CurrenLevelData);

                DispatchDivingEvent(new TileLayoutChangedEvent(_gameModel.CurrentYHeight));
            }
        }

        private bool AllRowLevelsCompleted()
        {
            return _gameModel.CurrenLevelData.Height == _gameModel.CurrentYHeight;
        }
        
        private void TileBackButtonViewOnClicked()
        {
            // Analytics and the save run only if at least one block was coloured this session;
            // Complete runs either way.
            if (_isColored)
            {
                SendTilePlayedAnalytics();
                SaveUserDataToServer();
            }
            Complete(new TileBuilderResult());
        }
        
        private void GameUiManagerOnStarArrived(int count)
        {
            _tileProgressView.AddStars(count, true);
        }

        private void ResetPositionButtonViewOnClicked()
        {
            _panner.ResetPosition();
            _panner.ResetZoom();
        }

        private void SaveUserDataToServer()
        {
            // Saves locally through the model first, then sends UserProgression to the server with
            // the controller's StopToken.
            _gameModel.SaveUserData();
            _userDataService.SaveUserData(_gameModel.UserProgression, StopToken);
        }

        private async void BaseLevelFinished()
        {
            _panner.ResetZoom();
            _panner.ResetPosition();
            
            // The tile is saved before StartAdvanceLevel, so the finished base is stored even when
            // no further row exists.
            GameManager.instance.SaveTile(_gameModel.CurrentLevelState);
            
            if (!StartAdvanceLevel())
            {
                return;
            }
            
            DispatchDivingEvent(new LevelCompletedEvent());

            // CurrentTiles already holds the next row's count, set by StartAdvanceLevel, before
            // this await; the row is revealed only after the animation.
            await _gameUiManager.ShowLevelCompleteAnimation(StopToken);
            _gameUiManager.ShowDecorationHint(true);

            DispatchDivingEvent(new TileLayoutChangedEvent(_gameModel.CurrentYHeight));
            BlockManager.instance.SetRowVisibility(_gameModel.CurrentYHeight, true);
        }

        private bool StartAdvanceLevel()
        {
            // Full block count of the row now reached, row 2 when called from BaseLevelFinished.
            int blockRemains = _gameModel.GetAllBlocksForHeightLevel(_gameModel.CurrentYHeight, _gameModel.CurrenLevelData);
            if (blockRemains == 0) // just asuring. should not reach here
            {
                // Jumping CurrentYHeight to Height marks every row done, so AllRowLevelsCompleted
                // holds from here on.
                _gameModel.CurrentYHeight = _gameModel.CurrenLevelData.Height;
                DispatchDivingEvent(new LevelCompletedEvent());
                _gameLogicView.TriggerDecorationsComplete();
                return false;
            }

            _gameModel.CurrentTiles = blockRemains;
            return true;
        }

        private void OnBlockClicked(DraggbleObject dragObj)
        {
            TileBlockView block = dragObj as TileBlockView;
            // A refused purchase leaves the block, counters and coins untouched and offers the
            // out-of-coins popup instead.
            if (!TryToBuyDecoration(block))
            {
                ShowOutOfCoinsPopup();
                return;
            }

            block.ColorIt();
            _isColored = true;
            _gameModel.CurrentTiles--;

            // inform bottom decoration bar of number of this block in use
            if (BlockManager.instance.ReduceRequirementOfType(block.Id, block.Coord.y))
            {
                DispatchDivingEvent(new BlockCompletedEvent(block.Id));
            }

            UpdateLevelRow();
            CheckUserBenefitsAfterColoring(block);
            CheckLevelComplete();
            SaveBlock(block);
            _tileProgressView.SetStarsProgress(_gameModel.CalculateStarProgression());
        }

        private async void ShowOutOfCoinsPopup()
        {
            var result = await this.CreateAndAddController<OutOfCoinsPopupController, PopupControllerResult>();
            // The store opens only if the popup finished and was submitted.
            if (result.IsCompleted && result.Result.Submitted)
            {
                MainUI.instance.OpenStore("Request Pay for Coins");
            }
        }

        private void SaveBlock(TileBlockView block)
        {
            GameManager.instance.SaveBlockState(_gameModel .CurrentLevelState, block, _gameModel.CurrentYHeight);
        }

        private bool TryToBuyDecoration(TileBlockView block)
        {
            // Blocks with DecorationLevel below 2 are free; the others cost the level's
            // DecorationCost, which is added to the session coins only when the purchase succeeds.
            if (block.DecorationLevel >= 2)
            {
                bool hasCoins = TryToBuyDecoration(_gameModel.CurrenLevelData.DecorationCost);
                if (hasCoins)
                {
                    _coinsSpendPerPlaySession += _gameModel.CurrenLevelData.DecorationCost;
                }
                return hasCoins;
            }
            return true;
        }
        
        private bool TryToBuyDecoration(float price)
        {
            // Example: with 10 paid coins, a price of 4 stores 6, while a price of 12 gives -2 and
            // changes nothing; a price equal to the balance is allowed and leaves 0.
            double coins = GameManager.instance.GetPaidCoinsAmount() - price;
            if (coins < 0)
            {
                return false;
            }
            
            GameManager.instance.UpdateCoinsAmount(coins);
            TopPanelView.instance.UpdateCoinsAmount(GameManager.instance.GetPaidCoinsAmount());
            return true;
        }

        private void UpdateLevelRow()
        {
            // An emptied row raises CurrentYHeight by one; CurrentTiles stays 0 until
            // CheckLevelComplete or StartAdvanceLevel loads the next row.
            if (_gameModel.CurrentTiles == 0)
            {
                _gameModel.CurrentYHeight++;
            }
        }

        /// <summary>
        /// Star rules: the first star comes when row 2 is just reached with 0 stars; the second on
        /// row 2 once half the row is done and 1 star is held; on the final row, whatever is
        /// missing up to 3. UpdateEarnedStarsAndHarvesting is passed 1, 2 or 3 to match the star
        /// count reached.
        /// </summary>
        private void CheckUserBenefitsAfterColoring(TileBlockView block)
        {
            if (_gameModel.CurrentTiles == 0 && _gameModel.CurrentYHeight == 2 && _gameModel.CurrentLevelState.EarnedStars == 0)
            {
                _gameLogicView.TriggerStarsPrizeReach(1, block);
                _gameModel.UpdateEarnedStarsAndHarvesting(1);
                _earnedStarsPerPlaySession++;
            }
            else if (_gameModel.CurrentYHeight == 2 && _gameModel.IsHalfOfRowAlreadyCompleted() && _gameModel.CurrentLevelState.EarnedStars == 1)
            {
                _gameLogicView.TriggerStarsPrizeReach(1, block);
                _gameModel.UpdateEarnedStarsAndHarvesting(2);
                _earnedStarsPerPlaySession++;
            }
            
            if(AllRowLevelsCompleted() && _gameModel.CurrentLevelState.EarnedStars < 3)
            {
                // The missing count is read before the update sets 3; for example, holding 1 star
                // adds 2 to the session and to the prize trigger.
                _earnedStarsPerPlaySession += 3 - _gameModel.CurrentLevelState.EarnedStars;
                _gameLogicView.TriggerStarsPrizeReach(3 - _gameModel.CurrentLevelState.EarnedStars, block);
                _gameModel.UpdateEarnedStarsAndHarvesting(3);
            }
        }
    }
    
    /// <summary>
    /// Event with no data, dispatched when the base level or the whole tile is completed.
    /// </summary>
    public class LevelCompletedEvent
    {
        public LevelCompletedEvent()
        {
        }
    }
    
    /// <summary>
    /// Event carrying the row height to lay out, dispatched on start, on each row advance and after
    /// the base-level animation.
    /// </summary>
    public class TileLayoutChangedEvent
    {
        public int LayoutHeight { get; set; }

        public TileLayoutChangedEvent(int layoutHeight)
        {
            LayoutHeight = layoutHeight;
        }
    }

    /// <summary>
    /// Event carrying the id of a block whose type ReduceRequirementOfType reported as fulfilled.
    /// </summary>
    public class BlockCompletedEvent
    {
        public int BlockId { get; set; }

        public BlockCompletedEvent(int blockId)
        {
            BlockId = blockId;
        }
    }
}
