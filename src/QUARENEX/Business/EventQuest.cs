namespace QUARENEX.Business
{
	/// <summary>
	/// Event quest for a seat and festival type: difficulty, weight, and the points and coins won.
	/// </summary>
	[System.Serializable]
	public class EventQuest
	{
		public EventQuest()
		{
		}
		public int EventQuestId { get; set; }
		public int FestivalType { get; set; }
		public int Seat { get; set; }
		public int Difficulty { get; set; }
		public int UnlockDinerLevel { get; set; }
		public float Weight { get; set; }
		public int EarnEventPoint { get; set; }
		public int EarnCoin { get; set; }
	}
}
