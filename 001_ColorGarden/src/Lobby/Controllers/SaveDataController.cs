/*
 * Saves player progress whenever a store purchase or a VIP purchase completes, first through the
 * game model and then to the user data service. It does no work on start and produces no result.
 * It acts only while its event handlers are attached.
 */
using ColorGarden.Player;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using System;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class SaveDataController : ControllerBase
    {
        private readonly IGameManager _gameManager;
        private readonly IGameModel _gameModel;
        private readonly IUserDataService _userDataService;
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IPurchaseStoreUI _purchaseVipStore;
        private IPurchaseStoreUI PurchaseStore => _gameManager.IsVIPSubscribed ? _purchaseVipStore : _purchaseStore;
        /// <summary>
        /// Holds the store that was subscribed, so the unsubscribe reaches the same instance even
        /// if VIP status changed in between.
        /// </summary>
        private IPurchaseStoreUI _subscribedStore;

        public SaveDataController(
            IGameManager gameManager,
            IGameModel gameModel,
            IUserDataService userDataService,
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _gameManager = gameManager;
            _gameModel = gameModel;
            _userDataService = userDataService;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
        }

        protected override void OnStart() { }

        protected override void AddEventHandlers()
        {
            // The store is picked once, by the VIP flag at subscribe time.
            _subscribedStore = PurchaseStore;
            _subscribedStore.Purchased += OnProductPurchased;
            _gameManager.VipPurchaseCompleted += OnProductPurchased;
        }

        protected override void RemoveEventHandlers()
        {
            _subscribedStore.Purchased -= OnProductPurchased;
            _gameManager.VipPurchaseCompleted -= OnProductPurchased;
        }
        
        private async void OnProductPurchased()
        {
            _gameModel.SaveUserData();
            // The model's save is called first, without awaiting, and then the remote save is
            // awaited with StopToken passed in.
            await _userDataService.SaveUserData(_gameModel.UserProgression, StopToken);
        }
    }
}
