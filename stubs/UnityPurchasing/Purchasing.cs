// Stand-in for Unity IAP (UnityEngine.Purchasing): billing, plain; every purchase is unpaid unless a test says otherwise.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP without any store: Initialize turns the builder's definitions into
    /// products that are all available and hands them to the listener on the next frame, a purchase
    /// goes through only when a test has set the paid flag, and Apple restore always reports
    /// failure.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// Empty here, while Unity's enum lists failure reasons; nothing in this stub calls
    /// OnInitializeFailed.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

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

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;

        public ProductCollection(List<Product> products)
        {
            list = products;
        }

        public Product WithID(string id)
        {
            foreach (Product p in list)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // Store-specific ids, given in a collection initializer; the stand-in store reads none of them.
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores)
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield break;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Adding the same id again replaces the earlier definition.
            Definitions.RemoveAll(d => d.id == id);
            // The store-specific id is always the plain id and storeIDs is ignored, unlike Unity,
            // which takes per-store ids from it.
            Definitions.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool paid;

        // Only a test may make purchases paid.
        public static void SetPaidForTests(bool paid)
        {
            UnityPurchasing.paid = paid;
        }

        internal static bool Paid
        {
            get { return paid; }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.Definitions)
            {
                products.Add(new Product(d, true));
            }
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            EngineLoop.NextFrame(() => listener.OnInitialized(controller, new StandInExtensionProvider()));
        }
    }

    internal class StandInStoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            // No store is asked, unlike Unity: the paid flag read at this call decides between
            // ProcessPurchase and a PaymentDeclined failure, sent on the next frame.
            bool paidNow = UnityPurchasing.Paid;
            string id = product != null ? product.definition.id : "(none)";
            Debug.Log("[Store] purchase of " + id + ": " + (paidNow ? "paid" : "unpaid"));
            EngineLoop.NextFrame(() =>
            {
                if (paidNow)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }
    }

    internal class StandInAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            EngineLoop.NextFrame(() =>
            {
                if (callback != null)
                {
                    callback(false);
                }
            });
        }
    }

    internal class StandInExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            object ext = new StandInAppleExtensions();
            if (ext is T)
            {
                return (T)ext;
            }
            return default(T);
        }
    }
}
