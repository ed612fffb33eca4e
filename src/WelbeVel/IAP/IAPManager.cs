/*
 * Routes purchases between game code and Unity IAP. On Awake the special offers get the catalog
 * and are initialized. Start builds the store configuration from the catalog products and calls
 * UnityPurchasing.Initialize, and OnInitialized binds each store Product back onto its catalog
 * entry. BuyProduct resolves an ID or index to a product, then either grants it at once in
 * TestMode or asks the store controller. The store answers through ProcessPurchase or
 * OnPurchaseFailed, which lead to ProductPurchase or FailPurchaseProduct and then to the
 * OnPurchase or OnFail events. Update ticks the special offers every frame.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace WelbeVel.IAP
{
    using UnityEngine;
    using UnityEngine.Events;
    using Analytics;
    using Products;
    using SpecialOffers;

    /// <summary>
    /// These are concrete subclasses of the generic UnityEvents so that Unity can serialize them
    /// and show their listeners in the inspector.
    /// </summary>
    [System.Serializable]
    public class OnProductPurchaseEvent : UnityEvent<IAPProduct>
    {
    }

    [System.Serializable]
    public class OnFailPurchaseProductEvent : UnityEvent<string, IAPProduct>
    {
    }

    [System.Serializable]
    public class OnInitializeFailEvent : UnityEvent<string>
    {
    }

    public class IAPManager : Singleton<IAPManager>, IStoreListener
    {
        public OnProductPurchaseEvent OnPurchase = new OnProductPurchaseEvent();
        public OnFailPurchaseProductEvent OnFail = new OnFailPurchaseProductEvent();
        public OnInitializeFailEvent OnInitializeFail = new OnInitializeFailEvent();

        /// <summary>
        /// These are static, so the store connection is shared by every manager instance, and Start
        /// skips initialization once it is set.
        /// </summary>
        protected static IStoreController m_StoreController;
        protected static IExtensionProvider m_StoreExtensionProvider;
        protected IAPInfo IAPInfo;
        protected bool dataLoaded;
        /// <summary>
        /// Holds the product ID of the latest grant; LogTransaction reads it when the metadata
        /// callback arrives.
        /// </summary>
        private string lastID;

        protected IAPInfo IAPProductsData
        {
            get
            {
                if (IAPInfo == null)
                {
                    // Loads the catalog once and caches it. If no asset is found, an empty
                    // in-memory IAPInfo is used, so lookups give null or empty results instead of
                    // a null catalog.
                    IAPInfo = IAPInfo.LoadIAPInfo() ?? ScriptableObject.CreateInstance<IAPInfo>();
                }
                return IAPInfo;
            }
            set { IAPInfo = value; }
        }

        public IAPProduct GetProduct(string id)
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetIAPProduct(id);
        }

        public T GetProduct<T>(string id) where T : IAPProduct
        {
            // A null result casts to null, but a product of another type throws
            // InvalidCastException.
            return (T)GetProduct(id);
        }

        public T[] GetIAPProducts<T>() where T : IAPProduct
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetIAPProducts<T>();
        }

        public IAPProduct[] GetIAPProducts()
        {
            return IAPProductsData.IAPProducts;
        }

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffer(id);
        }

        public T GetSpecialOffer<T>(string id) where T : SpecialOfferBase
        {
            return (T)GetSpecialOffer(id);
        }

        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffers<T>();
        }

        public SpecialOfferBase[] GetSpecialOffers()
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.SpecialOffers;
        }

        public void BuyProduct(string productId)
        {
            if (IAPProductsData.IAPProducts == null) return;

            // Matches on the catalog ID, not the store ID. A miss reports a failure with no
            // product attached.
            var index = Array.FindIndex(IAPProductsData.IAPProducts, p => p.ID == productId);
            if (index < 0)
            {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product name: " + index);
                return;
            }
            BuyProduct(index);
        }

        public void BuyProduct(int index)
        {
            // The bounds check turns a bad index into a fail event instead of an exception.
            if (IAPProductsData.IAPProducts == null || index < 0 || index >= IAPProductsData.IAPProducts.Length)
            {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product index: " + index);
                return;
            }
            BuyProduct(IAPProductsData.IAPProducts[index]);
        }

        public void BuyProduct(IAPProduct iapProduct)
        {
            if (iapProduct == null)
            {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product");
                return;
            }

            // TestMode skips the store entirely and grants the product at once, which works even
            // though Start never initializes purchasing in that mode.
            if (IAPProductsData.TestMode)
            {
                ProductPurchase(iapProduct);
                return;
            }

            try
            {
                if (IsInitialized())
                {
                    // The store knows products by GlobalPlatformId, the same ID that
                    // InitializePurchasing registered them under.
                    var product = m_StoreController.products.WithID(iapProduct.GlobalPlatformId);
                    if (product != null && product.availableToPurchase)
                    {
                        // The result arrives later through ProcessPurchase or OnPurchaseFailed,
                        // not here.
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        FailPurchaseProduct("FAIL. Not purchasing product, either is not found or is not available for purchase ", iapProduct);
                    }
                }
                else
                {
                    FailPurchaseProduct("In App Purchase initialize failed");
                }
            }
            catch (Exception e)
            {
                // Exceptions from the store calls become a fail event for this product instead of
                // propagating to the caller.
                FailPurchaseProduct("FAIL. Exception during purchase " + e, iapProduct);
            }
        }


        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                FailPurchaseProduct("RestorePurchases FAIL. Not initialized");
                return;
            }

            // Restore is only attempted on iOS and macOS players, through the Apple extension;
            // other platforms just log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var store = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // In Unity IAP, restored transactions are delivered through ProcessPurchase; this
                // callback only logs the outcome.
                store.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (IAPProductsData != null)
            {
                // Offers are initialized in Awake, before Start begins store initialization, so
                // they are set up even in TestMode or when store initialization fails.
                InitializeSpecialOffer();
            }
        }

        protected virtual void Start()
        {
            // Because m_StoreController is static, a manager created after a successful
            // initialization won't initialize again.
            if (IAPProductsData != null && m_StoreController == null && !IAPProductsData.TestMode)
            {
                InitializePurchasing();
            }
        }

        protected bool IsInitialized()
        {
            // Both references are set together in OnInitialized, so if either is null,
            // initialization hasn't finished or has failed.
            return (m_StoreController != null) && (m_StoreExtensionProvider != null);
        }

        protected virtual void InitializeSpecialOffer()
        {
            if (IAPProductsData.SpecialOffers == null)
            {
                return;
            }

            foreach (SpecialOfferBase offer in IAPProductsData.SpecialOffers)
            {
                if (offer == null)
                    continue;

                // Each offer gets a reference to the same catalog before its Initialize runs.
                offer.IAPInfo = IAPProductsData;
                offer.Initialize();
            }
        }

        protected virtual void InitializePurchasing()
        {
            if (IsInitialized()) return;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            if (IAPProductsData == null)
                return;

            if (IAPProductsData.IAPProducts == null)
                return;

            foreach (IAPProduct iapProduct in IAPProductsData.IAPProducts)
            {
                if (iapProduct == null)
                    continue;

                // Each product is registered under GlobalPlatformId, with per-store aliases taken
                // from platformIds; null entries are skipped.
                builder.AddProduct(
                      iapProduct.GlobalPlatformId
                    , iapProduct.productType
                    , GetIDs(iapProduct.platformIds));
            }

            // This call is asynchronous: the store answers with OnInitialized or
            // OnInitializeFailed on this listener.
            UnityPurchasing.Initialize(this, builder);
        }

        protected IDs GetIDs(PlatformId[] platformIds)
        {
            var ids = new IDs();

            foreach (var pId in platformIds)
            {
                // Maps the catalog's Platform to a store name. For example, an Iphone entry
                // becomes an alias for the Apple App Store, while any other Platform value adds
                // nothing.
                switch (pId.Platform)
                {
                    case Platform.Android:
                        ids.Add(pId.Id, GooglePlay.Name);
                        break;
                    case Platform.Iphone:
                        ids.Add(pId.Id, AppleAppStore.Name);
                        break;
                    case Platform.WindowsPhone:
                        ids.Add(pId.Id, WinRT.Name);
                        break;
                }
            }

            return ids;
        }

        protected virtual void ProductPurchase(IAPProduct product)
        {
            if (IAPProductsData.ShowDebugLogs)
            {
                Debug.Log("-------- Purchasing product: " + product.GlobalPlatformId + " --------");
            }

            // The order matters here. The product grants its content and marks itself purchased
            // before OnPurchase listeners such as IAPButton run, so they already see IsPurchased
            // as true.
            product.OnProductPurchase();

            if (OnPurchase != null)
            {
                OnPurchase.Invoke(product);
            }

            if (!Application.isEditor && !IAPProductsData.TestMode)
            {
                // Analytics events fire only for real purchases outside the editor.
                Analytics.AnalyticsManager.CreateEvent("Purchases", "Bought " + product.ID);
            }

            // Set before metadata is requested because LogTransaction reads it. DefaultProduct
            // calls back synchronously, so the ID matches this grant.
            lastID = product.ID;

            product.GetProductMetadata(LogTransaction); 
        }

        public virtual void LogTransaction(ProductMetadata metadata)
        {
            // Logs the price and currency from the metadata. With no bound store product, these
            // are the inspector Price and an empty currency code.
            Analytics.AnalyticsManager.Transaction(lastID, metadata.localizedPrice, metadata.isoCurrencyCode);
        }

        protected virtual void FailPurchaseProduct(string errorMessage, IAPProduct product = null)
        {
            if (IAPProductsData.ShowDebugLogs)
            {
                if (product != null)
                {
                    Debug.Log("--- FailPurchaseProduct:" + errorMessage + " product: " + product.GlobalPlatformId + " --------");
                }
                else
                {
                    Debug.Log("--- FailPurchaseProduct:" + errorMessage + "--------");
                }

            }

            // The product's own fail hook runs first, then the global OnFail event, which receives
            // a null product when none was identified.
            if (product != null)
                product.OnFailPurchaseProductEvent(errorMessage);
            if (OnFail != null)
                OnFail.Invoke(errorMessage, product);
        }

        public virtual void InitializeFail(string errorMessage)
        {
            // An empty reason falls back to a generic log message, but listeners still receive the
            // original string.
            if (errorMessage != string.Empty)
                Debug.Log("Initialize failed. FailureReason:" + errorMessage);
            else
                Debug.Log("In App Purchase initialize failed");

            if (OnInitializeFail != null)
                OnInitializeFail.Invoke(errorMessage);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Matches the store's definition ID against GlobalPlatformId, the same key used to
            // register products.
            var product = Array.Find(IAPProductsData.IAPProducts, p => p.GlobalPlatformId == args.purchasedProduct.definition.id);

            if (product != null)
            {
                ProductPurchase(product);
            }
            else
            {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product: " + args.purchasedProduct.definition.id);
            }

            // Complete is returned even for unrecognized products, which tells Unity IAP that the
            // transaction is finished.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The lookup may find no product; in that case only the OnFail event carries the
            // failure, with a null product.
            FailPurchaseProduct("OnPurchaseFailed: FAIL. " + failureReason, Array.Find(IAPProductsData.IAPProducts, p => p.GlobalPlatformId == product.definition.id));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            if (IAPProductsData.ShowDebugLogs)
            {
                Debug.Log("OnInitialized: PASS");
            }

            // Storing these makes IsInitialized true, so BuyProduct and RestorePurchases can
            // proceed.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            foreach (IAPProduct product in IAPProductsData.IAPProducts)
            {
                if (product == null)
                    continue;

                // Binding the store Product lets IsPurchased read receipts and lets Initialize
                // deliver pending metadata callbacks.
                var p = controller.products.WithID(product.GlobalPlatformId);
                if (p != null)
                {
                    product.product = p;
                    product.Initialize();
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            InitializeFail(error.ToString());
        }

        protected void Update()
        {
            if (IAPProductsData != null && IAPProductsData.SpecialOffers != null)
            {
                // Each frame, every non-null offer in the catalog gets its Update call; a missing
                // catalog or offer array skips the loop.
                foreach (SpecialOfferBase offer in IAPProductsData.SpecialOffers)
                {
                    if (offer != null)
                    {
                        offer.Update();
                    }
                }
            }
        }
    }
}
