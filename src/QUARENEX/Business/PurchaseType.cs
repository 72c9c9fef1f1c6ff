/*
 * String constants, IAP and Gem, for the string field StoreProduct.PurchaseType.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class PurchaseType
	{
        public const string IAP = "IAP";
        public const string Gem = "Gem";
    }
}
