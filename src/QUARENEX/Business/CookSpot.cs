namespace QUARENEX.Business
{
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
