/*
 * Internal purchase-state store, set up with a time provider and products, then told of purchases
 * and consumption.
 */
using System.Collections.Generic;

namespace DRARITEC.IAP
{
	internal interface IPurchaseStorage
	{
		void Init(ITimeProvider timeProvider, IEnumerable<ProductWrapper> products);
		void SyncPurchaseState();
		void ProductPurchased(ProductWrapper product);
		void ProductConsumed(ProductWrapper product);
	}
}
