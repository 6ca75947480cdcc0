/*
 * A store panel, VIP or regular according to a serialized flag. In Awake it builds six item
 * buttons from the config amounts, each buying its product through the codeless IAP listener. That
 * listener's completion and failure events are static and shared, so each panel acts only on the
 * product it started itself. Opening the panel publishes its price table to analytics.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace ColorGarden
{
    public class PurchaseStoreUI : MonoBehaviour, IPurchaseStoreUI
    {
        [SerializeField] private bool _isVip;
        [SerializeField] private PurchaseStoreConfig _config;
        [SerializeField] private PurchaseStoreItem _itemPrefab;
        [SerializeField] private Transform _itemsContainer;
        [SerializeField] private Button _closeButton;
        [SerializeField] private UnityEvent<Product> _onPurchaseComplete;
        [SerializeField] private UnityEvent<Product, PurchaseFailureReason> _onPurchaseFailed;

        /// <summary>
        /// Id of the last purchase started here; it is null when none is in flight or after its
        /// result. A second tap before the result replaces it, so only the latest is matched.
        /// </summary>
        private string _pendingProductId;
        private ProductPair[] _prices;

        public event Action Closed;
        public event Action Purchased;

        private void Awake()
        {
            _closeButton.onClick.AddListener(Close);
            // These are static events, so the subscriptions are removed in OnDestroy; otherwise
            // destroyed panels would keep receiving results.
            CodelessIAPStoreListener.IAPCompleted += OnIAPCompleted;
            CodelessIAPStoreListener.IAPFailed += OnIAPFailed;

            var items = _isVip
                ? new (string, long)[]
                {
                    (PurchasePackages.VIP_SMALL_COINS_ID, _config.VipSmallCoinsAmount),
                    (PurchasePackages.VIP_MEDIUM_COINS_ID, _config.VipMediumCoinsAmount),
                    (PurchasePackages.VIP_LARGE_COINS_ID, _config.VipLargeCoinsAmount),
                    (PurchasePackages.VIP_SMALL_PACKS_ID, _config.VipSmallPacksAmount),
                    (PurchasePackages.VIP_MEDIUM_PACKS_ID, _config.VipMediumPacksAmount),
                    (PurchasePackages.VIP_LARGE_PACKS_ID, _config.VipLargePacksAmount)
                }
                : new (string, long)[]
                {
                    (PurchasePackages.SMALL_COINS_ID, _config.SmallCoinsAmount),
                    (PurchasePackages.MEDIUM_COINS_ID, _config.MediumCoinsAmount),
                    (PurchasePackages.LARGE_COINS_ID, _config.LargeCoinsAmount),
                    (PurchasePackages.SMALL_PACKS_ID, _config.SmallPacksAmount),
                    (PurchasePackages.MEDIUM_PACKS_ID, _config.MediumPacksAmount),
                    (PurchasePackages.LARGE_PACKS_ID, _config.LargePacksAmount)
                };

            // ProductReward is an int, so each long amount is narrowed by this cast.
            _prices = items.Select(i => new ProductPair { ProducId = i.Item1, ProductReward = (int)i.Item2 }).ToArray();
            // The foreach variable is fresh on each pass, so every button's lambda keeps its own
            // productId.
            foreach (var (productId, amount) in items)
            {
                var item = Instantiate(_itemPrefab, _itemsContainer);
                item.name = productId;
                item.SetAmount(amount.ToString());
                item.BuyButton.onClick.AddListener(() => Purchase(productId));
            }
        }

        private void OnDestroy()
        {
            CodelessIAPStoreListener.IAPCompleted -= OnIAPCompleted;
            CodelessIAPStoreListener.IAPFailed -= OnIAPFailed;
        }

        public void Open(string triggeredBy)
        {
            gameObject.SetActive(true);
            // Runs on every Open, so analytics holds the prices of whichever panel was opened
            // last.
            AnalyticsManager.CurrentProductPrices = _prices;
        }

        private void Close()
        {
            gameObject.SetActive(false);
            Closed?.Invoke();
        }

        private void Purchase(string productId)
        {
            _pendingProductId = productId;
            // The result arrives later through OnIAPCompleted or OnIAPFailed.
            CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
        }

        private void OnIAPCompleted(string productId, string transactionId)
        {
            // Ignores results for products this panel did not start, including the other panel's
            // purchases.
            if (productId != _pendingProductId)
            {
                return;
            }

            // Cleared before the callbacks run, so a repeated event for the same product is
            // ignored.
            _pendingProductId = null;
            _onPurchaseComplete.Invoke(CodelessIAPStoreListener.Instance.GetProduct(productId));
            Purchased?.Invoke();
        }

        private void OnIAPFailed(string productId, string reason)
        {
            if (productId != _pendingProductId)
            {
                return;
            }

            _pendingProductId = null;
            // A reason string matching a PurchaseFailureReason member name parses to it; any other
            // string gives Unknown. Failure raises neither Purchased nor Closed.
            var failureReason = Enum.TryParse(reason, out PurchaseFailureReason parsed) ? parsed : PurchaseFailureReason.Unknown;
            _onPurchaseFailed.Invoke(CodelessIAPStoreListener.Instance.GetProduct(productId), failureReason);
        }
    }
}
