namespace QUARENEX.Business
{
	/// <summary>
	/// Event pack offered for an event while a given starter pack config is current.
	/// </summary>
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
