using DRARITEC.IAP;
using System;

namespace DRARITEC.InAppPurchase
{
    /// <summary>
    /// I don't have server time to validate purchase, so we assume that local time is correct.
    /// </summary>
    class PurchaseTimeProvider : ITimeProvider
    {
        /// <summary>
        /// Local device time is used as the purchase time.
        /// </summary>
        public DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }
    }
}
