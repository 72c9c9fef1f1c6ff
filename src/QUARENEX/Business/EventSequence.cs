namespace QUARENEX.Business
{
	/// <summary>
	/// One step of a seat's quest sequence for a festival type: the difficulty of its quest.
	/// </summary>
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
