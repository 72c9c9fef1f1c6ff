/*
 * Settings for one gacha step: the currency type and amount for a retry, the step a retry leads
 * to, an energy refill time and gem cost, an event id with event energy, and a ToolType string it
 * is unlocked by.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopGacha
	{
		public ShopGacha()
		{
		}
		public int ShopGachaId { get; set; }
		public int Step { get; set; }
		public string RetryCurrencyType { get; set; }
		public int RetryCurrencyAmount { get; set; }
		public int RetryStep { get; set; }
		public int RefillEnergyTime { get; set; }
		public int RefillGem { get; set; }
		public int EventId { get; set; }
		public int EventGachaEnergy { get; set; }
		public string UnlockByToolType { get; set; }
	}
}
