namespace QUARENEX.Business
{
	/// <summary>
	/// Inventory level row: the storage count and the price of upgrading to it.
	/// </summary>
	[System.Serializable]
	public class InventoryLevel
	{
		public InventoryLevel()
		{
		}
		public int Level { get; set; }
		public int Count { get; set; }
		public string UpgradeCurrencyType { get; set; }
		public int UpgradeCurrencyAmount { get; set; }
	}
}
