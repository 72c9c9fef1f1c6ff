namespace QUARENEX.Business
{
	/// <summary>
	/// Event reward level: the event points it needs and the reward group it gives.
	/// </summary>
	[System.Serializable]
	public class EventReward
	{
		public EventReward()
		{
		}
		public int EventRewardId { get; set; }
		public int EventId { get; set; }
		public int Level { get; set; }
		public int RequireEventPoint { get; set; }
		public int RewardGroup { get; set; }
	}
}
