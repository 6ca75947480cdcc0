// Stand-in for Unity IAP (UnityEngine.Purchasing): products from a catalogue file, the codeless purchase button; every purchase answers unpaid unless a test sets the internal seam (own code).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public class PayoutDefinition
    {
        public string subtype { get; set; } = "";
        public double quantity { get; set; }
    }

    public class ProductDefinition
    {
        public string id { get; set; }
        public ProductType type { get; set; }
        public PayoutDefinition payout { get; set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; set; }
        public string localizedPriceString { get; set; } = "";
        public string isoCurrencyCode { get; set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; set; }
        public ProductMetadata metadata { get; set; } = new ProductMetadata();
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener _instance;
        internal static bool Paid;
        private readonly Dictionary<string, Product> _products = new Dictionary<string, Product>();

        public static event Action<string> IAPOpen;
        public static event Action<string, string> IAPCompleted;
        public static event Action<string, string> IAPFailed;

        private CodelessIAPStoreListener()
        {
            var file = Path.Combine(Resources.Root, "IAPProductCatalog.json");
            if (File.Exists(file))
            {
                foreach (var product in JsonConvert.DeserializeObject<List<Product>>(File.ReadAllText(file)))
                {
                    _products[product.definition.id] = product;
                }
            }
        }

        public static CodelessIAPStoreListener Instance
        {
            get { return _instance ?? (_instance = new CodelessIAPStoreListener()); }
        }

        public Product GetProduct(string productID)
        {
            // An unknown id is stored and returned as a new product with empty metadata, where
            // Unity IAP gives null for a product id it does not know.
            if (!_products.TryGetValue(productID, out var product))
            {
                _products[productID] = product = new Product { definition = new ProductDefinition { id = productID } };
            }
            return product;
        }

        public void InitiatePurchase(string productID)
        {
            IAPOpen?.Invoke(productID);
            var product = GetProduct(productID);
            // Unless the internal Paid flag is set, every purchase fails at once with
            // PaymentDeclined and no store is contacted; when it is set, a random transaction id
            // and a receipt naming a test store complete it synchronously.
            if (!Paid)
            {
                IAPFailed?.Invoke(productID, PurchaseFailureReason.PaymentDeclined.ToString());
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = JsonConvert.SerializeObject(new { Store = "TestStore", TransactionID = product.transactionID, Payload = "" });
            IAPCompleted?.Invoke(productID, product.transactionID);
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public Text priceText;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
        public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

        private bool _pending;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
            CodelessIAPStoreListener.IAPCompleted += OnCompleted;
            CodelessIAPStoreListener.IAPFailed += OnFailed;
            priceText.text = CodelessIAPStoreListener.Instance.GetProduct(productId).metadata.localizedPriceString;
        }

        private void OnDestroy()
        {
            CodelessIAPStoreListener.IAPCompleted -= OnCompleted;
            CodelessIAPStoreListener.IAPFailed -= OnFailed;
        }

        private void PurchaseProduct()
        {
            _pending = true;
            CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
        }

        private void OnCompleted(string id, string transactionId)
        {
            if (_pending && id == productId)
            {
                _pending = false;
                onPurchaseComplete.Invoke(CodelessIAPStoreListener.Instance.GetProduct(id));
            }
        }

        private void OnFailed(string id, string reason)
        {
            if (_pending && id == productId)
            {
                _pending = false;
                onPurchaseFailed.Invoke(CodelessIAPStoreListener.Instance.GetProduct(id), Enum.Parse<PurchaseFailureReason>(reason));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        /// <summary>
        /// Always throws NotSupportedException in this stub, where the Unity IAP method returns a
        /// byte array built from its arguments.
        /// </summary>
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            throw new NotSupportedException("Receipt validation data is not decoded in this build.");
        }
    }
}
