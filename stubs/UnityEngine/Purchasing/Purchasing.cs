// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products asked for, priced from its own catalogue, and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum FakeStoreUIMode { DeveloperUser }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
    public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        // The store's own catalogue: the products it sells, by Google Play id, with their prices.
        static readonly Dictionary<string, ProductMetadata> catalogue = new Dictionary<string, ProductMetadata>
        {
            { "diamond_100", new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedPriceString = "$0.99" } },
            { "starter_pack", new ProductMetadata { localizedPrice = 2.99m, isoCurrencyCode = "USD", localizedPriceString = "$2.99" } },
        };

        // This Android store sells under the Google Play id; a product its catalogue lacks is not offered for sale.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
            ProductMetadata metadata;
            bool onSale = catalogue.TryGetValue(storeId, out metadata);
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId }, metadata = metadata ?? new ProductMetadata(), availableToPurchase = onSale });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandinStore store = new StandinStore(listener, builder.products.ToArray());
            // The listener gets OnInitialized before Initialize returns and never
            // OnInitializeFailed, even when nothing is on sale, while Unity IAP answers later,
            // after asking the store, and reports NoProductsAvailable when none is.
            listener.OnInitialized(store, store);
        }
    }

    public class StandinStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static readonly List<string> completions = new List<string>();
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly IStoreListener listener;

        internal StandinStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection { all = products };
        }

        public ProductCollection products { get; private set; }

        // Test hook: only a test calls this, so that the next purchase of productId completes instead of failing unpaid.
        public static void CompleteNextPurchase(string productId) { completions.Add(productId); }

        public void InitiatePurchase(string productId, string payload)
        {
            Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
            // Unless CompleteNextPurchase queued this id, every purchase, including one of an
            // unknown id, ends in OnPurchaseFailed with PaymentDeclined, while Unity IAP starts
            // the store's payment flow.
            if (product == null || !completions.Remove(productId))
            {
                listener.OnPurchaseFailed(product ?? new Product { definition = new ProductDefinition { id = productId }, metadata = new ProductMetadata() }, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transaction = Guid.NewGuid().ToString("N");
            string json = JsonSerializer.Serialize(new { orderId = transaction, productId = product.definition.storeSpecificId, developerPayload = payload, purchaseToken = transaction }, plain);
            // The receipt copies the shape of a Google Play receipt, but its signature is empty,
            // while a real store receipt carries the store's signature.
            string storePayload = JsonSerializer.Serialize(new { json = json, signature = "" }, plain);
            product.transactionID = transaction;
            product.receipt = JsonSerializer.Serialize(new { Store = GooglePlay.Name, TransactionID = transaction, Payload = storePayload }, plain);
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        /// <summary>
        /// This returns the store itself for every T, so asking for an extension type it does not
        /// implement throws InvalidCastException, while Unity IAP supplies that extension.
        /// </summary>
        public T GetExtension<T>() { return (T)(object)this; }

        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
    }
}
