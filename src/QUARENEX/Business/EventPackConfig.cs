namespace QUARENEX.Business
{
	[System.Serializable]
	public class EventPackConfig
	{
		public EventPackConfig()
		{
		}
		public int EventPackConfigId { get; set; }
		public int EventId { get; set; }
		public int StoreProductId { get; set; }
		public int CurrentStarterPackConfigId { get; set; }
	}
}
