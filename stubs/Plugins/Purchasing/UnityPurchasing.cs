// Stand-in for Unity IAP (UnityEngine.Purchasing): the store, which answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugins;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Starts the store. No store is reached and nothing is ever paid: the products asked for are
    /// listed with their ids and a price, every purchase fails as not paid (PaymentDeclined), and a
    /// restore finds only what a test's own MarkOwned call marked owned. Answers come on a later
    /// frame.
    /// </summary>
    public static class UnityPurchasing
    {
        /// <summary>
        /// The price every product is listed at.
        /// </summary>
        private const decimal Price = 0.99m;

        /// <summary>
        /// The currency of that price (ISO code).
        /// </summary>
        private const string CurrencyCode = "USD";

        private static readonly HashSet<string> _owned = new HashSet<string>();
        private static Store _store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.products.ToList();
            Debug.Log("[Store stand-in] initialize with " + definitions.Count + " products");
            PluginRunner.After(0f, () =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                _store = new Store(listener, definitions.Select(NewProduct));
                listener.OnInitialized(_store, _store);
            });
        }

        /// <summary>
        /// For a test only: marks a product owned, as if it had been paid for elsewhere. It then has
        /// a receipt and a restore finds it.
        /// </summary>
        public static void MarkOwned(string productId)
        {
            _owned.Add(productId);
            if (_store != null)
            {
                var product = _store.products.WithID(productId);
                if (product != null)
                {
                    GiveReceipt(product);
                }
            }
        }

        /// <summary>
        /// For a test only: forgets the products marked owned (the store lists them unowned from
        /// its next initialization).
        /// </summary>
        public static void ClearOwned()
        {
            _owned.Clear();
        }

        private static Product NewProduct(ProductDefinition definition)
        {
            string priceString = Price.ToString("0.00", CultureInfo.InvariantCulture) + " " + CurrencyCode;
            var product = new Product(definition, new ProductMetadata(priceString, definition.id, string.Empty, CurrencyCode, Price), true);
            if (_owned.Contains(definition.id))
            {
                GiveReceipt(product);
            }
            return product;
        }

        private static void GiveReceipt(Product product)
        {
            product.transactionID = "owned." + product.definition.id;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
        }

        /// <summary>
        /// The initialized store: controller, extension provider and App Store calls.
        /// </summary>
        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;
            private bool _purchaseInProgress;

            internal Store(IStoreListener listener, IEnumerable<Product> products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (_purchaseInProgress)
                {
                    PluginRunner.After(0f, () => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                if (product == null || !product.availableToPurchase || products.WithID(product.definition.id) != product)
                {
                    PluginRunner.After(0f, () => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                _purchaseInProgress = true;
                Debug.Log("[Store stand-in] purchase of " + product.definition.id + " asked");
                PluginRunner.After(0f, () =>
                {
                    _purchaseInProgress = false;
                    Debug.Log("[Store stand-in] purchase of " + product.definition.id + " failed: not paid");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[Store stand-in] restore asked");
                PluginRunner.After(0f, () =>
                {
                    foreach (var product in products.all.Where(p => p.hasReceipt))
                    {
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    if (callback != null)
                    {
                        callback(true);
                    }
                });
            }
        }
    }
}
