namespace QUARENEX.Business
{
	/// <summary>
	/// An ingredient type grouped under one IngredientGroup, which Recipe refers to.
	/// </summary>
	[System.Serializable]
	public class IngredientGroupConfig
	{
		public IngredientGroupConfig()
		{
		}
		public int IngredientGroupConfigId { get; set; }
		public int IngredientGroup { get; set; }
		public string IngredientType { get; set; }
	}
}
