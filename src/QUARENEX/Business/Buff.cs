namespace QUARENEX.Business
{
	[System.Serializable]
	public class Buff
	{
		public Buff()
		{
		}
		public int BuffId { get; set; }
		public string BuffType { get; set; }
		public string Icon { get; set; }
		public string BigIcon { get; set; }
	}
}
