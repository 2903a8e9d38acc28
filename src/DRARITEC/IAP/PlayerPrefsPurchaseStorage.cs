using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace DRARITEC.IAP
{
	/// <summary>
	/// Keeps each purchase the store handed over in PlayerPrefs ("IAP_" + product id = the UTC
	/// time of the purchase), so owned products stay owned across runs, also before the store
	/// answers. A subscription counts as owned for its period from that time; a consumable only
	/// until it is consumed.
	/// </summary>
	internal class PlayerPrefsPurchaseStorage : IPurchaseStorage
	{
		private const string KeyPrefix = "IAP_";

		private ITimeProvider _timeProvider;
		private List<ProductWrapper> _products = new List<ProductWrapper>();

		public void Init(ITimeProvider timeProvider, IEnumerable<ProductWrapper> products)
		{
			_timeProvider = timeProvider;
			_products = products.ToList();
			SyncPurchaseState();
		}

		/// <summary>
		/// Sets each product's IsPurchased from the purchases kept.
		/// </summary>
		public void SyncPurchaseState()
		{
			foreach (ProductWrapper product in _products)
			{
				string key = Key(product);
				product.IsPurchased = PlayerPrefs.HasKey(key) &&
					_timeProvider.GetUtcNow() < OwnedUntil(product.ProductType, DateTime.Parse(PlayerPrefs.GetString(key),
						CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
			}
		}

		public void ProductPurchased(ProductWrapper product)
		{
			PlayerPrefs.SetString(Key(product), _timeProvider.GetUtcNow().ToString("o", CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			product.IsPurchased = true;
		}

		public void ProductConsumed(ProductWrapper product)
		{
			PlayerPrefs.DeleteKey(Key(product));
			PlayerPrefs.Save();
			product.IsPurchased = false;
		}

		private static string Key(ProductWrapper product)
		{
			return KeyPrefix + product.Id;
		}

		private static DateTime OwnedUntil(ProductType type, DateTime purchased)
		{
			switch (type)
			{
				case ProductType.Subscription1Week:
					return purchased.AddDays(7);
				case ProductType.Subscription1Month:
					return purchased.AddMonths(1);
				case ProductType.Subscription3Months:
					return purchased.AddMonths(3);
				case ProductType.Subscription6Months:
					return purchased.AddMonths(6);
				case ProductType.Subscription1Year:
					return purchased.AddYears(1);
				default:
					return DateTime.MaxValue;
			}
		}
	}
}
