/*
 * One entry for a shop slot: an ingredient id and quantity for a diner level range between
 * StartDinerLevel and EndDinerLevel, an unlock type with its required amount, a float weight and
 * an event id.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopBuyConfig
	{
		public ShopBuyConfig()
		{
		}
		public int ShopBuyConfigId { get; set; }
		public int Slot { get; set; }
		public int StartDinerLevel { get; set; }
		public int EndDinerLevel { get; set; }
		public int IngredientId { get; set; }
		public int Quantity { get; set; }
		public string UnlockType { get; set; }
		public int UnlockRequireAmount { get; set; }
		public float Weight { get; set; }
		public int EventId { get; set; }
	}
}
