namespace QUARENEX.Business
{
	/// <summary>
	/// The diner level and price at which a cook spot opens.
	/// </summary>
	[System.Serializable]
	public class CookSpot
	{
		public CookSpot()
		{
		}
		public int Spot { get; set; }
		public int UnlockDinerLevel { get; set; }
		public string UnlockType { get; set; }
		public int UnlockRequireAmount { get; set; }
	}
}
