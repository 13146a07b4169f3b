// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security): a store that answers unpaid. Products
// are unowned (receipt null), InitiatePurchase ends in OnPurchaseFailed and restoring restores
// nothing. Only a test's own call, UnityPurchasing.ApproveNextPurchase, makes it approve the next
// purchase (then ProcessPurchase with a receipt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class WinRT { public const string Name = "WinRT"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, params string[] stores) { foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<(string id, ProductType type)> products = new List<(string, ProductType)>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The store-specific IDs are ignored, so every product's storeSpecificId is its own id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add((id, type));
            return this;
        }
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
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The catalogue price of every product.</summary>
        public static decimal price = 0.99m;
        static bool approveNext;
        static int purchaseCounter;

        /// <summary>For a test's own call only: the store approves the next purchase.</summary>
        public static void ApproveNextPurchase() => approveNext = true;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unlike Unity IAP, which initializes asynchronously, OnInitialized is called before
            // Initialize returns, and every product gets the one price, so 0.99 shows as "$0.99".
            Store store = new Store(listener, builder.products.Select(p => new Product
            {
                definition = new ProductDefinition { id = p.id, storeSpecificId = p.id },
                metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = "$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                availableToPurchase = true,
            }).ToArray());
            listener.OnInitialized(store, store);
        }

        internal static void Clear()
        {
            approveNext = false;
            price = 0.99m;
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection { all = all };
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
                if (product == null || !approveNext)
                {
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                approveNext = false;
                product.receipt = "stand-in-receipt-" + (++purchaseCounter);
                // The returned PurchaseProcessingResult is ignored, so a Pending answer leaves no
                // pending transaction here.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            /// <summary>
            /// Any requested extension is the store itself; it implements only IAppleExtensions, so
            /// another extension type fails the cast.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// The callback reports success at once and no ProcessPurchase follows, so nothing is
            /// restored.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Only a using directive names this namespace.
    internal static class NamespaceMarker { }
}
