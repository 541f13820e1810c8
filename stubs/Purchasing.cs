// Stand-in for Unity IAP (UnityEngine.Purchasing), a store that is not rebuilt: nothing is sold.
// Its products are those that the builder added, each available. A purchase is declined as unpaid
// unless a test's own call has set UnityPurchasing.paying; then the product is handed to
// ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product _product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController _controller, IExtensionProvider _extensions);

        void OnInitializeFailed(InitializationFailureReason _error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args);

        void OnPurchaseFailed(Product _product, PurchaseFailureReason _failureReason);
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
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule _module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string _id, ProductType _type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = _id, storeSpecificId = _id } });
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string _id)
        {
            return all.Find(product => product.definition.id == _id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Whether the store takes payment; only a test sets it.
        /// </summary>
        public static bool paying;

        /// <summary>
        /// Unlike Unity IAP, which calls the listener back later once the store has answered, this
        /// stub calls OnInitialized at once, inside this call, with one object as both controller
        /// and extensions.
        /// </summary>
        public static void Initialize(IStoreListener _listener, ConfigurationBuilder _builder)
        {
            Store store = new Store { listener = _listener, products = _builder.products };
            _listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product _product)
            {
                // The value ProcessPurchase returns is ignored here, whereas Unity IAP uses it to
                // decide whether the purchase is finished or left pending.
                if (paying)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = _product });
                else
                    listener.OnPurchaseFailed(_product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
