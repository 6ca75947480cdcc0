/*
 * Opens the purchase store, choosing the VIP store when the player has a VIP subscription, and
 * passes along a string saying what triggered the opening. It completes once that store reports it
 * was closed.
 */
#region

using Infra.Controllers.Core;
using UnityEngine;
using Zenject;

#endregion

namespace ColorGarden.Lobby.Controllers
{
    public class PaymentPageController : ControllerWithResultBase
    {
        private readonly IGameManager _gameManager;
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IPurchaseStoreUI _purchaseVipStore;
        /// <summary>
        /// This is re-evaluated on every access, so Open, subscribe and unsubscribe each pick a
        /// store by the VIP flag at that moment.
        /// </summary>
        private IPurchaseStoreUI PurchaseStore => _gameManager.IsVIPSubscribed ? _purchaseVipStore : _purchaseStore;
        private string _triggeredBy;
        
        public PaymentPageController(IGameManager gameManager,
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _gameManager = gameManager;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
        }

        protected override void SetArg(object arg)
        {
            // The as-cast turns a missing or non-string argument into null instead of throwing.
            _triggeredBy = arg as string;
        }
        
        protected override void OnStart()
        {
            PurchaseStore.Open(_triggeredBy);
        }

        protected override void AddEventHandlers()
        {
            PurchaseStore.Closed += PurchaseStoreOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            PurchaseStore.Closed -= PurchaseStoreOnClosed;
        }

        private void PurchaseStoreOnClosed()
        {
            // Completes with a plain result that carries no data.
            Complete(new ControllerResultBase(this));
        }
    }
}
