/*
 * A bonus outcome for the gacha named by ShopGachaId over a diner level range. It holds two
 * currency type and amount pairs, a bonus coin count and amount, and a float weight; a third
 * currency would need new columns.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopGachaBonus
	{
		public ShopGachaBonus()
		{
		}
		public int ShopGachaBonusId { get; set; }
		public int ShopGachaId { get; set; }
		public int StartDinerLevel { get; set; }
		public int EndDinerLevel { get; set; }
		public string CurrencyType1 { get; set; }
		public int CurrencyAmount1 { get; set; }
		public string CurrencyType2 { get; set; }
		public int CurrencyAmount2 { get; set; }
		public int BonusCoinCount { get; set; }
		public int BonusCoinAmount { get; set; }
		public float Weight { get; set; }
	}
}
