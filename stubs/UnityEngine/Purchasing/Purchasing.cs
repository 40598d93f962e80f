// Stand-in for the Unity engine (UnityEngine.Purchasing): a billing stand-in with no store behind it. It knows no
// prices and every purchase is declined as unpaid, unless a test's own call to StoreStandIn.ApproveNextPurchase() lets one succeed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    /// <summary>The stand-in store always starts, so it gives no reason.</summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>The stand-in store knows no prices: always "".</summary>
        public string localizedPriceString
        {
            get { return ""; }
        }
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

        public bool availableToPurchase
        {
            get { return true; }
        }
    }

    public class ProductCollection
    {
        private readonly Product[] _all;

        internal ProductCollection(Product[] all)
        {
            _all = all;
        }

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            return Array.Find(_all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        /// <summary>Adds a product (a second AddProduct with the same id replaces the first).</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id));
            return this;
        }

        internal List<ProductDefinition> Products
        {
            get { return _products; }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Calls listener.OnInitialized at once with a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.Products.ConvertAll(d => new Product(d));
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())));
        }
    }

    /// <summary>Stand-in API for tests: the only way a purchase can succeed.</summary>
    public static class StoreStandIn
    {
        private static int _approvedPurchases;

        /// <summary>Lets the next purchase succeed (once per call); without it every purchase answers PaymentDeclined.</summary>
        public static void ApproveNextPurchase()
        {
            _approvedPurchases++;
        }

        internal static bool TakeApproval()
        {
            if (_approvedPurchases <= 0)
            {
                return false;
            }
            _approvedPurchases--;
            return true;
        }
    }

    internal sealed class StoreController : IStoreController
    {
        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            _products = products;
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        /// <summary>
        /// The purchase is unpaid (OnPurchaseFailed with PaymentDeclined) unless a test approved it, in
        /// which case ProcessPurchase is called.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!StoreStandIn.TakeApproval())
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
