// Stand-in for Unity IAP (UnityEngine.Purchasing): what the store tells its listener.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Told by the store how initialization and purchases end.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        /// <summary>
        /// A paid (or restored) product to be granted.
        /// </summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    /// <summary>
    /// Purchases and products, once the store is initialized.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// A store-specific set of calls.
    /// </summary>
    public interface IStoreExtension
    {
    }

    /// <summary>
    /// Gives the store-specific calls.
    /// </summary>
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>
    /// The App Store's calls.
    /// </summary>
    public interface IAppleExtensions : IStoreExtension
    {
        /// <summary>
        /// Asks for the owned products again: each comes to ProcessPurchase, then the callback
        /// tells whether the restore worked.
        /// </summary>
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>
    /// The product of a purchase to be granted.
    /// </summary>
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
