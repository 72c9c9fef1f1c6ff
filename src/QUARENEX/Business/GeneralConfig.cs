namespace QUARENEX.Business
{
	/// <summary>
	/// A general setting: a value looked up by key.
	/// </summary>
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
