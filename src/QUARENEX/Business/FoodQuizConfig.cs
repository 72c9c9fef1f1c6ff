namespace QUARENEX.Business
{
	/// <summary>
	/// Food quiz for an NPC within a range of diner levels: its recipe count and rewards.
	/// </summary>
	[System.Serializable]
	public class FoodQuizConfig
	{
		public FoodQuizConfig()
		{
		}
		public int FoodQuizConfigId { get; set; }
		public int NpcId { get; set; }
		public int StartDinerLevel { get; set; }
		public int EndDinerLevel { get; set; }
		public int RecipeCount { get; set; }
		public string RewardCurrencyType { get; set; }
		public int MatchTagRecord { get; set; }
		public int BonusReward { get; set; }
	}
}
