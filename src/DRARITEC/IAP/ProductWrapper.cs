using UnityEngine.Purchasing;

namespace DRARITEC.IAP
{
	/// <summary>
	/// A registered product: the id and type it was registered with, the store's product (prices
	/// and texts) once the store has listed it, and the purchase state that only the purchase
	/// storage sets.
	/// </summary>
	internal class ProductWrapper : IProduct
	{
		private readonly ProductInfo _info;

		public ProductWrapper(ProductInfo info)
		{
			_info = info;
		}

		/// <summary>
		/// The store's product; null until the store has listed it.
		/// </summary>
		public Product StoreProduct { get; set; }

		public string Id
		{
			get { return _info.Id; }
		}

		public ProductType ProductType
		{
			get { return _info.Type; }
		}

		public bool IsPurchased { get; set; }

		public bool CanBePurchased
		{
			get
			{
				return StoreProduct != null && StoreProduct.availableToPurchase &&
					(ProductType == ProductType.Consumable || !IsPurchased);
			}
		}

		public string LocalizedTitle
		{
			get { return StoreProduct == null ? null : StoreProduct.metadata.localizedTitle; }
		}

		public string LocalizedDescription
		{
			get { return StoreProduct == null ? null : StoreProduct.metadata.localizedDescription; }
		}

		public string LocalizedPrice
		{
			get { return StoreProduct == null ? null : StoreProduct.metadata.localizedPriceString; }
		}

		public string Currency
		{
			get { return StoreProduct == null ? null : StoreProduct.metadata.isoCurrencyCode; }
		}

		public float Price
		{
			get { return StoreProduct == null ? 0f : (float)StoreProduct.metadata.localizedPrice; }
		}

		public string TransactionId
		{
			get { return StoreProduct == null ? null : StoreProduct.transactionID; }
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
