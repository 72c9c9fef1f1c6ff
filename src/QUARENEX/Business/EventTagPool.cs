namespace QUARENEX.Business
{
	/// <summary>
	/// A tag in an event's pool, from the diner level that unlocks it.
	/// </summary>
	[System.Serializable]
	public class EventTagPool
	{
		public EventTagPool()
		{
		}
		public int EventTagPoolId { get; set; }
		public int EventId { get; set; }
		public int TagId { get; set; }
		public int UnlockDinerLevel { get; set; }
	}
}
