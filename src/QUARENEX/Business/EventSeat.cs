namespace QUARENEX.Business
{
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
