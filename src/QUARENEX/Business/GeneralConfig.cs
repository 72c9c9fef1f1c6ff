namespace QUARENEX.Business
{
	[System.Serializable]
	public class GeneralConfig
	{
		public GeneralConfig()
		{
		}
		public int GeneralConfigId { get; set; }
		public string Key { get; set; }
		public float Value { get; set; }
	}
}
