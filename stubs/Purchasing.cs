// Stand-in for Unity IAP, a billing service that cannot be reached here. The store lists the products
// that the builder added and answers every purchase unpaid (PaymentDeclined), unless a test's own
// call to StandInStore.ApproveNextPurchase lets the next one through.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, availableToPurchase = true });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id)
        {
            return all.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        // Hands the listener a store with the builder's products, at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            // Unity IAP reports initialisation later, asynchronously, and may report failure. Here
            // OnInitialized runs before Initialize returns, and OnInitializeFailed is never
            // called.
            listener.OnInitialized(store, store);
        }
    }

    // The store itself. Not a Unity class.
    public class StandInStore : IStoreController, IExtensionProvider
    {
        internal static bool approveNextPurchase;
        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection { all = products };
        }

        public ProductCollection products { get; }

        // For tests only: the next purchase goes through.
        public static void ApproveNextPurchase()
        {
            approveNextPurchase = true;
        }

        public void InitiatePurchase(Product product)
        {
            if (approveNextPurchase)
            {
                approveNextPurchase = false;
                // The PurchaseProcessingResult that the listener returns is ignored here. In Unity
                // IAP, a Pending result keeps the transaction open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
