/*
 * Gives a dish count for a ToolType string and an ingredient rarity.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ToolConfig
	{
		public ToolConfig()
		{
		}
		public int ToolConfigId { get; set; }
		public string ToolType { get; set; }
		public int IngredientRarity { get; set; }
		public int DishCount { get; set; }
	}
}
