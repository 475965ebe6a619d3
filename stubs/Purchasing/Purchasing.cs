// Stands in for Unity IAP (UnityEngine.Purchasing), written from Purchaser's and Menu_Shop's calls: the store knows
// the products asked for and answers every purchase unpaid (failed). Only a test may set TestOnlyPays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public class ProductDefinition { public string id; }
    /// <summary>
    /// Every product reports a fixed 0.99 USD in this stub; in Unity IAP the metadata comes from
    /// the store.
    /// </summary>
    public class ProductMetadata { public decimal localizedPrice = 0.99m; public string isoCurrencyCode = "USD"; }
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public static class UnityPurchasing
    {
        // Test-only: no game code, host or setting sets this.
        public static bool TestOnlyPays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Calls OnInitialized at once, with null extensions; real Unity IAP initialises
            // asynchronously and passes an extension provider.
            listener.OnInitialized(new Store(listener, builder.products), null);
        }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener l, List<Product> list) { listener = l; products = new ProductCollection { all = list }; }
            public void InitiatePurchase(string productId)
            {
                var p = products.WithID(productId);
                if (TestOnlyPays) listener.ProcessPurchase(new PurchaseEventArgs(p));
                else listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
