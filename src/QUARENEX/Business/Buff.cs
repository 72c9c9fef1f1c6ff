namespace QUARENEX.Business
{
	/// <summary>
	/// Buff definition row, with its small and big icons.
	/// </summary>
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
