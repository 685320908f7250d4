// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with the configured products that answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    // Store-specific product ids, keyed by store name.
    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        /// <summary>
        /// Takes a single store here. Unity IAP's IDs.Add takes the id followed by a params list of
        /// store names, so one id can map to several stores in one call.
        /// </summary>
        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        static StandardPurchasingModule()
        {
            Engine.Resetting += () => TestPays = false;
        }

        // Host side, for tests only: when true, purchases succeed with an (unsigned) receipt.
        public static bool TestPays { get; set; }

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The type and storeIDs are ignored here, and each product keeps only its generic id.
        /// Unity IAP uses both to set up the product and its store-specific ids.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, new ProductCollection(builder.products.ToArray()));
            // Initialization always succeeds here, one frame later, and OnInitializeFailed is
            // never called. Unity IAP reports failure, for example when purchasing is unavailable.
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            var product = Array.Find(products.all, p => p.definition.id == productId);

            Engine.Post(() =>
            {
                if (!StandardPurchasingModule.TestPays)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                product.receipt = $"{{\"Store\":\"none\",\"TransactionID\":\"{Guid.NewGuid()}\",\"Payload\":\"\"}}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }
}
