/*
 * Shows a share button the first time the tile layout grows past height 1 outside the tutorial,
 * and shows it again on later starts. The button offers a coin reward unless the current level was
 * already shared. A click saves a photo, opens the native share sheet and adds the reward to paid
 * coins. It then records and saves that the level was shared, so any later reward for that level
 * is zero.
 */
using Assets.Scripts;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class ShareTileController : ControllerBase
    {
        private const string ShareTitle = "Share your garden";
        private const string ShareText = "Color Garden - Build by number";
        
        private readonly IShareTileButton _shareTileButton;
        private readonly IPhotoshootHelper _photoshootHelper;
        private readonly IGameManager _gameManager;
        private readonly ITopPanelView _topPanelView;
        private readonly IGameLogicView _gameLogicView;

        /// <summary>
        /// Kept across stop and start of this instance, so OnStart shows the button again once it
        /// has appeared.
        /// </summary>
        private bool _isShown;
        private long _shareCoins;

        public ShareTileController(ControllerFactory controllerFactory,
            IShareTileButton shareTileButton,
            IPhotoshootHelper photoshootHelper,
            IGameManager gameManager,
            ITopPanelView topPanelView,
            IGameLogicView gameLogicView)
            : base(controllerFactory)
        {
            _shareTileButton = shareTileButton;
            _photoshootHelper = photoshootHelper;
            _gameManager = gameManager;
            _topPanelView = topPanelView;
            _gameLogicView = gameLogicView;
        }
        
        protected override void OnStart()
        {
            if (_isShown)
            {
                ShowShare();
            }
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _shareTileButton.Clicked += ShareTileButtonOnClicked;
        }
        
        protected override void RemoveEventHandlers()
        {
            _shareTileButton.Clicked -= ShareTileButtonOnClicked;

            base.RemoveEventHandlers();
        }
        
        /// <summary>
        /// Every event returns false here and the base handler is never called.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is TileLayoutChangedEvent tileLayoutChangedEvent)
            {
                // Height must exceed 1, so height 1 leaves the button hidden and height 2 shows
                // it.
                if (!_isShown
                    && tileLayoutChangedEvent.LayoutHeight > 1
                    && !Tutorial.instance.IsInTutorial)
                {
                    _isShown = true;
                    ShowShare();
                }
                
                return false;
            }

            return false;
        }

        protected override void OnStop()
        {
            _shareTileButton.SetActive(false);
            base.OnStop();
        }

        private void ShowShare()
        {
            // The reward is zero if the level was already shared; otherwise it is the configured
            // share prize.
            _shareCoins = _gameLogicView.GameModel.CurrentLevelState.DidShare ?
                0 :
                _topPanelView.GameResourcesConfig.SharePrizeAmount;

            _shareTileButton.ShareReward = _shareCoins;
            _shareTileButton.SetActiveAnimated(true);
        }

        private void ShareTileButtonOnClicked()
        {
            // Disabled while the share steps run and re-enabled at the end.
            _shareTileButton.IsInteractable = false;
            
            var imagePath = _photoshootHelper.SavePhotoForSharing();
          
            var nativeShare = new NativeShare();
            nativeShare.SetSubject(Application.productName).SetTitle(ShareTitle).SetText(ShareText);
            nativeShare.AddFile(imagePath);
            nativeShare.Share();
            Debug.Log("Sharing");
            
            // Coins are credited right after Share is called, since nothing here waits on the
            // share sheet's outcome.
            var paidCoins = _gameManager.GetPaidCoins();
            paidCoins.Amount += _shareCoins;
            _topPanelView.UpdateCoinsAmount(paidCoins.Amount);
            // Zeroing both the field and the button reward means a repeat click grants nothing.
            _shareTileButton.ShareReward = _shareCoins = 0;
            
            // Saving DidShare keeps ShowShare from offering the reward for this level again.
            _gameLogicView.GameModel.CurrentLevelState.DidShare = true;
            GameManager.instance.SaveTile(_gameLogicView.GameModel.CurrentLevelState);
            
            _shareTileButton.IsInteractable = true;
        }
    }
}
