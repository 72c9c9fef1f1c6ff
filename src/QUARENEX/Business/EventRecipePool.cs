namespace QUARENEX.Business
{
	/// <summary>
	/// A recipe in an event's pool, from the diner level that unlocks it.
	/// </summary>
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
