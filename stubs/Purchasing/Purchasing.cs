// Stand-in for the engine's in-app purchasing service (namespace UnityEngine.Purchasing): it
// initialises with the products it is given and answers EVERY purchase unpaid (failed,
// PaymentDeclined). Only UnityPurchasing.LetNextPurchasePay(), a call for tests, lets the next
// purchase pay.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Always empty here; the store fills this in with the localized price.
        /// </summary>
        public string localizedPriceString { get; private set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        /// <summary>
        /// Always true here, whatever the store would report.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products = new List<Product>();

        internal void Add(Product product)
        {
            m_products.Add(product);
        }

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is ignored here.
            m_products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool s_pay_next;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller controller = new Controller(listener);
            foreach (ProductDefinition definition in builder.m_products)
                controller.products.Add(new Product(definition));
            // OnInitialized runs synchronously inside Initialize here, while the real service
            // calls back later and may call OnInitializeFailed instead.
            listener.OnInitialized(controller, controller);
        }

        /// <summary>
        /// For tests only: the next purchase is paid instead of declined.
        /// </summary>
        public static void LetNextPurchasePay()
        {
            s_pay_next = true;
        }

        class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_listener;

            public ProductCollection products { get; private set; } = new ProductCollection();

            public Controller(IStoreListener listener)
            {
                m_listener = listener;
            }

            public void InitiatePurchase(Product product)
            {
                // Every purchase clears the flag, paid or not, and the value returned by
                // ProcessPurchase is ignored here.
                bool is_paid = s_pay_next;
                s_pay_next = false;
                Debug.Log(string.Format("[Store] purchase {0}: {1}", product.definition.id, is_paid ? "paid" : "declined (unpaid)"));
                if (!is_paid)
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
