using System;
using System.Collections.Generic;

namespace DRARITEC.IAP
{
	/// <summary>
	/// Purchase outcomes arrive through events, so listeners must subscribe before calling Init or
	/// LaunchPurchase.
	/// </summary>
	public interface IIAPManager
	{
		event Action InitSucceeded;
		event Action InitFailed;

		event Action<IProduct> PurchaseSucceeded;
		event Action<IProduct> PurchaseFailed;
		event Action<IProduct> PurchaseCanceled;

		event Action RestoreSucceeded;
		event Action RestoreFailed;

		/// <summary>
		/// Raised when a purchase needs an age check. The flow resumes only through
		/// ContinueTransaction or CancelTransaction.
		/// </summary>
		event Action<bool> NeedParentalControl;

		/// <summary>
		/// Inited and the in-progress flags let callers avoid starting a purchase or restore too
		/// early, or twice.
		/// </summary>
		bool Inited { get; }
		bool PurchaseInProgress { get; }
		bool RestoreInProgress { get; }

		/// <summary>
		/// Init manager
		/// </summary>
		/// <param name="validationAppId">Id, used for validate.
		/// If null - error onlay when adding product</param>
		/// <param name="timeProvider"></param>
		/// <param name="productInfos">Products list</param>
		void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos);
		/// <summary>
		/// Get all products
		/// </summary>
		IEnumerable<IProduct> GetProducts();
		/// <summary>
		/// Launch purchase process
		/// </summary>
		void LaunchPurchase(IProduct product);

		/// <summary>
		/// Restore purchases
		/// </summary>
		void RestorePurchases();

		/// <summary>
		/// Continue transaction after age check
		/// </summary>
		void ContinueTransaction();

		/// <summary>
		/// Cancel transaction after age check
		/// </summary>
		void CancelTransaction();
    }
}
