namespace QUARENEX.Business
{
	/// <summary>
	/// Booster definition row: the diner level that unlocks it, its price and its reward group.
	/// </summary>
	[System.Serializable]
	public class Booster
	{
		public Booster()
		{
		}
		public int BoosterId { get; set; }
		public int UnlockDinerLevel { get; set; }
		public string Icon { get; set; }
		public int Order { get; set; }
		public int RewardGroup { get; set; }
		public string BuyCurrencyType { get; set; }
		public int BuyCurrencyAmount { get; set; }
	}
}
