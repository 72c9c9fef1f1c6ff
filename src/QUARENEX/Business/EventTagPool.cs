namespace QUARENEX.Business
{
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
