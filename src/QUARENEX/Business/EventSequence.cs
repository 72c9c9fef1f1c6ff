namespace QUARENEX.Business
{
	[System.Serializable]
	public class EventSequence
	{
		public EventSequence()
		{
		}
		public int EventSequenceId { get; set; }
		public int Seat { get; set; }
		public int FestivalType { get; set; }
		public int Sequence { get; set; }
		public int Difficulty { get; set; }
	}
}
