/*
 * A result entry for the gacha named by ShopGachaId over a diner level range. It holds two
 * ingredient groups of type, rarity and quantity, and a float weight; a third ingredient would
 * need new columns.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopGachaConfig
	{
		public ShopGachaConfig()
		{
		}
		public int ShopGachaConfigId { get; set; }
		public int ShopGachaId { get; set; }
		public int StartDinerLevel { get; set; }
		public int EndDinerLevel { get; set; }
		public string IngredientType1 { get; set; }
		public int IngredientRarity1 { get; set; }
		public int IngredientQuantity1 { get; set; }
		public string IngredientType2 { get; set; }
		public int IngredientRarity2 { get; set; }
		public int IngredientQuantity2 { get; set; }
		public float Weight { get; set; }
	}
}
