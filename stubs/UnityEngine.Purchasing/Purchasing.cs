// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the game's products and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    /// <summary>
    /// Only Complete exists here, and the store ignores what ProcessPurchase returns; Unity IAP
    /// also has Pending, which keeps a purchase open until it is confirmed.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class WinRT { public const string Name = "WinRT"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here; in Unity IAP the module supplies the store that
        /// products are set up for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
                foreach (var pair in storeIDs)
                    if (pair.Key == StandIn.Store.Name) storeId = pair.Value;
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product has empty texts and a price of 0 here, and is always available to buy;
        /// Unity IAP fills these from the store's catalogue.
        /// </summary>
        public ProductMetadata metadata { get; } = new ProductMetadata("", "", "", "", 0m);
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandIn.Store(listener);
            foreach (var definition in builder.products) store.products.all.Add(new Product(definition));
            Debug.Log("Store: initialised with " + store.products.all.Count + " products");
            if (store.products.all.Count == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(store, store);
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.Purchasing;

    // The store: nothing is paid here, so every purchase fails unless a test has approved the next one.
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public const string Name = GooglePlay.Name;
        static bool approveNext;

        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        internal Store(IStoreListener listener) { this.listener = listener; }

        public static void ApproveNextPurchase() => approveNext = true;

        public void InitiatePurchase(Product product)
        {
            Debug.Log("Store: purchase of " + product.definition.storeSpecificId + (approveNext ? " approved" : " unpaid"));
            if (!approveNext)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            approveNext = false;
            product.hasReceipt = true;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : UnityEngine.Purchasing.Extension.IStoreExtension => this is T t ? t : default;

        /// <summary>
        /// Replays ProcessPurchase only for non-consumables that already have a receipt on this
        /// store, then always reports true; on Apple devices Unity IAP asks the App Store for the
        /// account's purchases.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var product in products.all)
                if (product.hasReceipt && product.definition.type != ProductType.Consumable) listener.ProcessPurchase(new PurchaseEventArgs(product));
            callback(true);
        }
    }
}
