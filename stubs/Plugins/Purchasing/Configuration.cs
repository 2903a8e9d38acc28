// Stand-in for Unity IAP (UnityEngine.Purchasing): the module and the configuration of products.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A store module.
    /// </summary>
    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// The standard store module (here the unpaid store stand-in).
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance ?? (_instance = new StandardPurchasingModule());
        }
    }

    /// <summary>
    /// The products to ask the store for.
    /// </summary>
    public class ConfigurationBuilder
    {
        private readonly HashSet<ProductDefinition> _products = new HashSet<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products
        {
            get { return _products; }
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
