using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using StoreProductType = UnityEngine.Purchasing.ProductType;

namespace DRARITEC.IAP
{
	/// <summary>
	/// The store layer over Unity IAP. Registered products are listed at once with the purchase
	/// state kept from earlier runs; the store's answers then add prices and texts. A product
	/// becomes owned only when the store hands it over: a paid purchase, a restore that finds it,
	/// or a non-consumable the store lists with a receipt. A purchase started in the game first
	/// waits for the age check (NeedParentalControl).
	/// </summary>
	public class IAPManager : IIAPManager, IStoreListener
	{
		private static IAPManager _instance;

		public static IAPManager Instance
		{
			get { return _instance ?? (_instance = new IAPManager()); }
		}

		public event Action InitSucceeded;
		public event Action InitFailed;

		public event Action<IProduct> PurchaseSucceeded;
		public event Action<IProduct> PurchaseFailed;
		public event Action<IProduct> PurchaseCanceled;

		public event Action RestoreSucceeded;
		public event Action RestoreFailed;

		public event Action<bool> NeedParentalControl;

		public bool Inited { get; private set; }
		public bool PurchaseInProgress { get; private set; }
		public bool RestoreInProgress { get; private set; }

		private readonly IPurchaseStorage _storage = new PlayerPrefsPurchaseStorage();
		private List<ProductWrapper> _products = new List<ProductWrapper>();
		private IStoreController _controller;
		private IExtensionProvider _extensions;
		private ProductWrapper _pendingProduct;

		private IAPManager()
		{
		}

		/// <summary>
		/// No receipt validation service is reached here, so validationAppId is only logged; a
		/// purchase counts when the store itself reports it.
		/// </summary>
		public void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos)
		{
			Debug.Log("[IAP] init, validation app id " + validationAppId + ", " + productInfos.Length + " products");
			_products = productInfos.Select(info => new ProductWrapper(info)).ToList();
			_storage.Init(timeProvider, _products);

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (ProductWrapper product in _products)
			{
				builder.AddProduct(product.Id, ToStoreType(product.ProductType));
			}
			UnityPurchasing.Initialize(this, builder);
		}

		public IEnumerable<IProduct> GetProducts()
		{
			// Subscriptions run out with time, so the kept state is read again on each call.
			_storage.SyncPurchaseState();
			return _products;
		}

		public void LaunchPurchase(IProduct product)
		{
			_pendingProduct = _products.First(p => p.Id == product.Id);
			PurchaseInProgress = true;
			Debug.Log("[IAP] purchase of " + product.Id + " waits for the age check");
			if (NeedParentalControl != null)
			{
				NeedParentalControl(false);
			}
		}

		public void ContinueTransaction()
		{
			Debug.Log("[IAP] age confirmed, purchase of " + _pendingProduct.Id + " goes to the store");
			_controller.InitiatePurchase(_pendingProduct.StoreProduct);
		}

		public void CancelTransaction()
		{
			ProductWrapper product = _pendingProduct;
			_pendingProduct = null;
			PurchaseInProgress = false;
			Debug.Log("[IAP] age check failed, purchase of " + product.Id + " canceled");
			if (PurchaseCanceled != null)
			{
				PurchaseCanceled(product);
			}
		}

		/// <summary>
		/// Products the store still owns come back through ProcessPurchase before the store
		/// reports the end of the restore.
		/// </summary>
		public void RestorePurchases()
		{
			RestoreInProgress = true;
			Debug.Log("[IAP] restore asked");
			_extensions.GetExtension<IAppleExtensions>().RestoreTransactions(success =>
			{
				RestoreInProgress = false;
				Debug.Log("[IAP] restore " + (success ? "finished" : "failed") + ", owned: " + OwnedList());
				if (success)
				{
					if (RestoreSucceeded != null)
					{
						RestoreSucceeded();
					}
				}
				else if (RestoreFailed != null)
				{
					RestoreFailed();
				}
			});
		}

		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_controller = controller;
			_extensions = extensions;
			foreach (ProductWrapper product in _products)
			{
				product.StoreProduct = controller.products.WithID(product.Id);
				// A store lists a non-consumable its buyer owns with a receipt; a subscription's
				// receipt alone does not tell whether it still runs.
				if (product.StoreProduct != null && product.StoreProduct.hasReceipt && product.ProductType == ProductType.NonConsumable)
				{
					_storage.ProductPurchased(product);
				}
			}
			Inited = true;
			foreach (ProductWrapper product in _products)
			{
				Debug.Log("[IAP] product " + product.Id + ": " + (product.LocalizedPrice ?? "not listed by the store") +
					(product.IsPurchased ? ", owned" : ", not owned"));
			}
			if (InitSucceeded != null)
			{
				InitSucceeded();
			}
		}

		void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogWarning("[IAP] init failed: " + error);
			if (InitFailed != null)
			{
				InitFailed();
			}
		}

		/// <summary>
		/// The store hands over a paid or restored product. During a restore only the kept state
		/// changes; otherwise the purchase is reported, and a consumable is consumed once reported.
		/// </summary>
		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
		{
			ProductWrapper product = _products.First(p => p.Id == e.purchasedProduct.definition.id);
			product.StoreProduct = e.purchasedProduct;
			_storage.ProductPurchased(product);
			Debug.Log("[IAP] store handed over " + product.Id + ", transaction " + product.TransactionId);

			if (!RestoreInProgress)
			{
				if (product == _pendingProduct)
				{
					_pendingProduct = null;
					PurchaseInProgress = false;
				}
				if (PurchaseSucceeded != null)
				{
					PurchaseSucceeded(product);
				}
			}

			if (product.ProductType == ProductType.Consumable)
			{
				_storage.ProductConsumed(product);
			}
			return PurchaseProcessingResult.Complete;
		}

		void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			ProductWrapper failed = product == null ? _pendingProduct : _products.First(p => p.Id == product.definition.id);
			if (failed == _pendingProduct)
			{
				_pendingProduct = null;
				PurchaseInProgress = false;
			}
			Debug.Log("[IAP] purchase of " + failed.Id + " failed: " + failureReason);

			if (failureReason == PurchaseFailureReason.UserCancelled)
			{
				if (PurchaseCanceled != null)
				{
					PurchaseCanceled(failed);
				}
			}
			else if (PurchaseFailed != null)
			{
				PurchaseFailed(failed);
			}
		}

		private string OwnedList()
		{
			string[] owned = _products.Where(p => p.IsPurchased).Select(p => p.Id).ToArray();
			return owned.Length == 0 ? "nothing" : string.Join(", ", owned);
		}

		private static StoreProductType ToStoreType(ProductType type)
		{
			switch (type)
			{
				case ProductType.Consumable:
					return StoreProductType.Consumable;
				case ProductType.NonConsumable:
					return StoreProductType.NonConsumable;
				default:
					return StoreProductType.Subscription;
			}
		}
	}
}
