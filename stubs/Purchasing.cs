// Stand-in for Unity IAP: lists every added product and answers every purchase "unpaid"; no key is held or checked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedTitle = "";
        public string localizedDescription = "";
        /// <summary>
        /// These are fixed values: yen, a zero price and the product id as the title; Unity IAP
        /// fills them from the store.
        /// </summary>
        public string isoCurrencyCode = "JPY";
        public decimal localizedPrice;
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedTitle = definition.id };
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }
        public ProductCollection(Product[] all) { this.all = all; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    // ストアごとの ID は一つのスタンドインでは使わない
    public class IDs
    {
        public void Add(string id, params string[] stores) { }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        internal readonly FakeStore m_Store = new FakeStore();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)m_Store; }
    }

    public static class UnityPurchasing
    {
        // TEST ONLY: when a test sets this, InitiatePurchase approves instead of answering unpaid. Nothing else sets it.
        public static bool s_ApproveForTest = false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FakeStore store = builder.m_Store;
            store.m_Listener = listener;
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.m_Products)
            {
                products.Add(new Product(definition) { availableToPurchase = true });
            }
            store.products = new ProductCollection(products.ToArray());
            // OnInitialized is called before Initialize returns, with every product purchasable;
            // Unity IAP calls it later, once the store has answered.
            listener.OnInitialized(store, store);
        }
    }

    // 一つのオブジェクトでコントローラ・拡張・設定を兼ねる
    internal class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        internal IStoreListener m_Listener;
        private int m_TransactionCount;

        public ProductCollection products { get; internal set; }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.s_ApproveForTest)
            {
                Debug.Log("Store stand-in: " + product.definition.id + " not paid (PaymentDeclined)");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            m_TransactionCount++;
            product.transactionID = "TEST-" + m_TransactionCount;
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
            Debug.Log("Store stand-in: " + product.definition.id + " approved for test");
            // The returned result is ignored; Unity IAP keeps a Pending purchase open until it is
            // confirmed.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        /// <summary>
        /// The callback is stored nowhere and never called.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

        /// <summary>
        /// Reports success at once without resending any purchase; Unity IAP first passes restored
        /// purchases to ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }

        public void SetPublicKey(string key) { }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
        public GooglePurchaseState purchaseState { get; set; }
        public string purchaseToken { get; set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
        public string originalTransactionIdentifier { get; set; }
        public DateTime subscriptionExpirationDate { get; set; }
        public DateTime cancellationDate { get; set; }
        public int quantity { get; set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            // Always throws; Unity IAP's validator parses the receipt and throws only when it
            // fails to validate.
            throw new IAPSecurityException("Receipt validation is not available in the stand-in");
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
