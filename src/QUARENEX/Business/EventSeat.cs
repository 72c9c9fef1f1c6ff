namespace QUARENEX.Business
{
	/// <summary>
	/// The diner level at which an event seat opens.
	/// </summary>
	[System.Serializable]
	public class EventSeat
	{
		public EventSeat()
		{
		}
		public int Seat { get; set; }
		public int UnlockDinerLevel { get; set; }
	}
}
