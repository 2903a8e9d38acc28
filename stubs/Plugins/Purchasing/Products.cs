// Stand-in for Unity IAP (UnityEngine.Purchasing): products and their definitions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// How a product is bought: used up, owned for good, or owned for a period.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// A product as configured: its id and its type.
    /// </summary>
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    /// <summary>
    /// What the store tells of a product: its price and texts.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    /// <summary>
    /// A product of the store. It has a receipt only when it is owned.
    /// </summary>
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    /// <summary>
    /// The products the store listed.
    /// </summary>
    public class ProductCollection
    {
        private readonly Product[] _all;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _all = products.ToArray();
        }

        public Product[] all
        {
            get { return _all; }
        }

        /// <summary>
        /// The product of that id, or null.
        /// </summary>
        public Product WithID(string id)
        {
            return _all.FirstOrDefault(p => p.definition.id == id);
        }
    }
}
