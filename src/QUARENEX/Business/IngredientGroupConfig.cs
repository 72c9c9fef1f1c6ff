namespace QUARENEX.Business
{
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
