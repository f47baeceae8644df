// Stand-in for Unity IAP (UnityEngine.Purchasing), not the real SDK: a store that initialises at once with
// the products the game adds, each with a price, and answers every purchase unpaid (OnPurchaseFailed).
// Only tests may switch it to paid (UnityPurchasing.Paid), which then calls ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string localizedPriceString { get; private set; }
        public string localizedDescription { get; private set; }

        public ProductMetadata(string priceString, string description, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedDescription = description;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Product[] items;

        internal ProductCollection(Product[] items) { this.items = items; }

        public Product[] all { get { return items; } }

        /// <summary>The product with this general id (or, failing that, this store-specific id), or null.</summary>
        public Product WithID(string id)
        {
            return items.FirstOrDefault(p => p.definition.id == id)
                ?? items.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific ids of one product: <c>new IDs(){ {id, AppleAppStore.Name}, {id, GooglePlay.Name} }</c>.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        internal string ForStore(string store)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored in this stub.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The game is built for Android, so the Google Play id is the store-specific one.
            string storeId = storeIDs == null ? null : storeIDs.ForStore(GooglePlay.Name);
            products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>False: the store answers every purchase unpaid (declined). Only tests set it.</summary>
        internal static bool Paid;

        /// <summary>Initialises at once: every added product is on sale, priced 0.99, 1.99, 2.99... in order.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var items = new Product[builder.products.Count];
            for (int i = 0; i < items.Length; i++)
            {
                var def = builder.products[i];
                // Prices here come only from the order products were added: the third product
                // costs 2.99 ("$2.99"), whereas Unity IAP takes each price from the store.
                decimal price = 0.99m + i;
                string priceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
                items[i] = new Product(def, new ProductMetadata(priceString, def.id, price));
            }
            var store = new Store(listener, new ProductCollection(items));
            // Unity IAP calls OnInitialized only after the store answers, not within Initialize as
            // this stub does.
            listener.OnInitialized(store, store);
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null) return;
                if (Paid)
                {
                    Engine.Record("store: purchase " + product.definition.id + " " + product.metadata.localizedPriceString + " -> paid");
                    // The result of ProcessPurchase is ignored here, so returning Pending does not
                    // keep the purchase open as it does in Unity IAP.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Engine.Record("store: purchase " + product.definition.id + " " + product.metadata.localizedPriceString + " -> declined (unpaid)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Nothing is restored in this stub: the callback gets true at once and
                // ProcessPurchase is never called, whereas on iOS Unity IAP passes restored
                // purchases through ProcessPurchase.
                Engine.Record("store: restore purchases");
                if (callback != null) callback(true);
            }
        }
    }
}
