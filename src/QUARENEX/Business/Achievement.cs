namespace QUARENEX.Business
{
	/// <summary>
	/// Achievement level row: the amount of its AchievementType to reach, store ids and reward.
	/// </summary>
	[System.Serializable]
	public class Achievement
	{
		public Achievement()
		{
		}
		public int AchievementId { get; set; }
		public int Order { get; set; }
		public string AchievementType { get; set; }
		public int Level { get; set; }
		public int Amount { get; set; }
		public string IOSAchievementId { get; set; }
		public string GooglePlayAchievementId { get; set; }
		public string RewardCurrencyType { get; set; }
		public int RewardCurrencyAmount { get; set; }
		public string Icon { get; set; }
	}
}
