/*
 * Links a starter pack to a StoreProductId and gives two further StarterPackConfigId values, one
 * for a yes answer and one for a no, plus an auto popup flag.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class StarterPackConfig
	{
		public StarterPackConfig()
		{
		}
		public int StarterPackConfigId { get; set; }
		public int StoreProductId { get; set; }
		public int YesNextStarterPackConfigId { get; set; }
		public int NoNextStarterPackConfigId { get; set; }
		public bool AutoPopup { get; set; }
	}
}
