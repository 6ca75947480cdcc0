/*
 * A scene singleton that exposes the tutorial blocker and opens one of two store UIs. Zenject
 * injects the stores under the ids "PurchaseStore" and "PurchaseVIPStore", so bindings with those
 * ids must exist. OpenStore picks the VIP store from the subscription state at each call. The
 * lifecycle overrides are empty.
 */
using ColorGarden.GameMenu;
using UnityEngine;
using Zenject;

namespace ColorGarden
{
    public class MainUI : MonoSingleton<MainUI>
    {
        [SerializeField] private TutorialBlocker _tutorialBlocker;

        [Inject(Id = "PurchaseStore")] private IPurchaseStoreUI _purchaseStore;
        [Inject(Id = "PurchaseVIPStore")] private IPurchaseStoreUI _purchaseVipStore;

        public TutorialBlocker TutorialBlocker => _tutorialBlocker;

        public void OpenStore(string triggeredBy)
        {
            (GameManager.instance.IsVIPSubscribed ? _purchaseVipStore : _purchaseStore).Open(triggeredBy);
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
