/*
 * Describes one store product: icon, StoreType string, consumable flag, per-device show flags,
 * order, a RewardGroup shared with Reward rows, a PurchaseType string with a float cost, a Sku, a
 * bundle duration, a bundle value Sku and a discount text.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class StoreProduct
	{
		public StoreProduct()
		{
		}
		public int StoreProductId { get; set; }
		public string Icon { get; set; }
        public string StoreType { get; set; }
        public bool IsConsumable { get; set; }
        public bool IPadShow { get; set; }
        public bool IPhoneShow { get; set; }
		public int Order { get; set; }
		public int RewardGroup { get; set; }
		/// <summary>
		/// A plain string, so it can hold PurchaseType.IAP or PurchaseType.Gem, but a misspelt
		/// value still compiles.
		/// </summary>
		public string PurchaseType { get; set; }
		/// <summary>
		/// Float, so a cost such as 4.99 fits, unlike the int amounts used for currencies
		/// elsewhere.
		/// </summary>
		public float PurchaseCost { get; set; }
        public string Sku { get; set; }
		public int BundleDuration { get; set; }
        public string BundleValueSku { get; set; }
		public string DiscountText { get; set; }
	}
}
