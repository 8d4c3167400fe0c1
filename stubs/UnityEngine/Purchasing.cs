// Stand-in for Unity IAP (UnityEngine.Purchasing), i.e. billing. There is no store on this
// machine: initialisation succeeds with the products the game defines, but every purchase fails
// (PurchaseFailureReason.PurchasingUnavailable): nothing is ever paid. Only a test's own call to
// StandInStore.ApproveNextPurchase (test-only; nothing in src or stubs/Player calls it) makes
// the next purchase go through. Store answers arrive on the next frame, as the store's
// callbacks come back later in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0
    }

    public enum PurchaseProcessingResult
    {
        Pending = 1
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreConfiguration
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        bool canMakePayments { get; }
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);

        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }

        /// <summary>The store's id: the same as the game's id here.</summary>
        public string storeSpecificId { get { return id; } }
    }

    /// <summary>No store answered, so no localized price is known.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get { return string.Empty; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get { return true; } }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> mProducts = new List<Product>();

        internal void Add(Product p) { mProducts.Add(p); }

        public Product WithID(string id)
        {
            foreach (Product p in mProducts)
            {
                if (p.definition.id == id) return p;
            }
            return null;
        }

    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule sInstance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return sInstance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();

        class AppleConfiguration : IAppleConfiguration
        {
            // No Apple store here: payments cannot be made.
            public bool canMakePayments { get { return false; } }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (typeof(T) == typeof(IAppleConfiguration)) return (T)(object)new AppleConfiguration();
            return default(T);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            mProducts.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.mProducts);
            EngineHost.Post(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store that answers here: it knows the defined products and declines every
    /// purchase unless a test has called ApproveNextPurchase.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        static int sApprovals;
        static int sTransactions;

        readonly IStoreListener mListener;
        readonly ProductCollection mProducts = new ProductCollection();
        readonly List<Product> mPending = new List<Product>();

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            mListener = listener;
            foreach (ProductDefinition d in definitions) mProducts.Add(new Product(d));
        }

        /// <summary>TEST-ONLY: lets the next purchase succeed (ProcessPurchase is called with a
        /// made-up transaction). Nothing in src or stubs/Player may call this.</summary>
        public static void ApproveNextPurchase() { sApprovals++; }

        public ProductCollection products { get { return mProducts; } }

        public void InitiatePurchase(Product product)
        {
            if (sApprovals > 0)
            {
                sApprovals--;
                sTransactions++;
                product.transactionID = "standin-" + sTransactions;
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                EngineHost.Post(() =>
                {
                    if (mListener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) mPending.Add(product);
                });
                return;
            }
            EngineHost.Post(() => mListener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
        }

        public void ConfirmPendingPurchase(Product product) { mPending.Remove(product); }

        /// <summary>No store extensions (Apple, Google) exist here.</summary>
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }
}
