// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): the receipt type of the receipt validators.
namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// A purchase read from a receipt (plain declaration; src names this namespace only).
    /// </summary>
    public interface IPurchaseReceipt
    {
    }
}
