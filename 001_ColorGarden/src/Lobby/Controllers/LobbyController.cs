/*
 * Root of the lobby screen. On start it launches the top panel, bottom panel, VIP and save-data
 * children, then a map navigator, and sets the UI state to World. When the lobby is entered from a
 * tile, it also tries to show an interstitial and the rate-us popup. The map navigator and the
 * gallery navigator are mutually exclusive: showing one removes the other. The controller
 * completes with a LobbyResult when a tile is chosen, through a bubbled event or the game logic
 * view, or when a VIP purchase finishes.
 */
using Assets.Scripts;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using Game.Scripts.UI;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class LobbyController : ControllerWithResultBase<LobbyResult>
    {
        private readonly IGameManager _gameManager;
        private readonly IGameLogicView _gameLogicView;
        private readonly ISettingsPopup _settingsPopup;
        
        private MapNavigatorController _mapNavigatorController;
        private GalleryNavigatorController _galleryNavigatorController;
        
        /// <summary>
        /// Set by SetArg, and OnStart reads LobbyState from it. Because the as cast yields null for
        /// any argument that is not LobbyData, such an argument makes OnStart throw.
        /// </summary>
        private LobbyData _data;

        public LobbyController(
            IGameManager gameManager,
            IGameLogicView gameLogicView,
            ISettingsPopup settingsPopup,
            ControllerFactory controllerFactory
        ) : base(controllerFactory)
        {
            _gameManager = gameManager;
            _gameLogicView = gameLogicView;
            _settingsPopup = settingsPopup;
        }

        protected override void OnStart()
        {
            CreateAndStart<TopPanelController>();
            CreateAndStart<BottomPanelController>();
            CreateAndStart<VipController>();
            CreateAndStart<SaveDataController>();

            // The first navigator always reloads the world. Checking for a newly unlocked world
            // happens only when entering from a tile.
            ShowMapNavigator(true, _data.LobbyState == LobbyState.FromTile);
            GameUIManager.instance.SetState(ScreenStates.World);

            if (_data.LobbyState == LobbyState.FromTile)
            {
                ShowIntersitial();
                TryToOpenRateUsPopup();
            }
        }

        protected override void SetArg(object arg)
        {
            _data = arg as LobbyData;
        }

        protected override void AddEventHandlers()
        {
            // Base handlers are added first and removed last, so the two methods mirror each
            // other.
            base.AddEventHandlers();
            _gameLogicView.LoadTileRequest += GameLogicViewOnLoadTileRequest;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
        }

        protected override void RemoveEventHandlers()
        {
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
            _gameLogicView.LoadTileRequest -= GameLogicViewOnLoadTileRequest;
            base.RemoveEventHandlers();
        }

        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case SelectTileEvent selectTileEvent:
                    // Both tile paths complete with the coordinates and whether energy is spent,
                    // which ends the lobby controller.
                    Complete(new LobbyResult(selectTileEvent.Coords, selectTileEvent.SpendEnergy));
                    return true;
                case ShowGalleryEvent showGalleryEvent:
                    if (showGalleryEvent.Visible)
                    {
                        ShowGallery();
                    }
                    else
                    {
                        ShowMapNavigator();
                    }

                    return true;
            }
            return base.HandleEvent(e);
        }
        

        private void GameManagerOnVipPurchaseCompleted()
        {
            Complete(new LobbyResult(true));
        }

        private void GameLogicViewOnLoadTileRequest(Vector2Int coords, bool spendEnergy)
        {
            Complete(new LobbyResult(coords, spendEnergy));
        }

        private void ShowGallery()
        {
            if (_mapNavigatorController != null)
            {
                RemoveController(_mapNavigatorController);
                _mapNavigatorController = null;
            }
            _galleryNavigatorController = CreateAndStart<GalleryNavigatorController>();
        }

        /// <summary>
        /// The defaults leave ReloadWorld false, so returning from the gallery keeps the loaded
        /// world. Only OnStart passes true.
        /// </summary>
        private void ShowMapNavigator(bool reloadWorld = false, bool checkNewWorld = false)
        {
            if (_galleryNavigatorController != null)
            {
                RemoveController(_galleryNavigatorController);
                _galleryNavigatorController = null;
            }
            _mapNavigatorController = CreateAndStart<MapNavigatorController>(new MapNavigatorData(reloadWorld, checkNewWorld));
        }
        
        private void ShowIntersitial()
        {
            if (IronSourceManager.instance == null || GameManager.instance.IsVIPSubscribed)
            {
                return;
            }

            // The interstitial is shown only when more than 8 stars are collected: 9 shows it, 8
            // does not. VIP users and a missing ad manager were already filtered out above.
            if (GameManager.instance.StarsCollected > 8)
            {
                IronSourceManager.instance.ShowInterstitial();
            }
        }

        public void TryToOpenRateUsPopup()
        {
            if (GameManager.instance.NeedToShowRateUsPopup())
            {
                _settingsPopup.ShowRateUsPopup();
                // The rate-us status is saved right after the popup is shown.
                GameManager.instance.SaveRateUsStatus();
            }
        }
    }
}
