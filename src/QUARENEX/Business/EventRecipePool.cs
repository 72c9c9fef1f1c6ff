namespace QUARENEX.Business
{
	[System.Serializable]
	public class EventRecipePool
	{
		public EventRecipePool()
		{
		}
		public int EventRecipePoolId { get; set; }
		public int EventId { get; set; }
		public int RecipeId { get; set; }
		public int UnlockDinerLevel { get; set; }
	}
}
