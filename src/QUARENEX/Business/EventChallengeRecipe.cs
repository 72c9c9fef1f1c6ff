namespace QUARENEX.Business
{
	/// <summary>
	/// One slot of an event quest: what it asks for, with which tool and at what rating.
	/// </summary>
	[System.Serializable]
	public class EventChallengeRecipe
	{
		public EventChallengeRecipe()
		{
		}
		public int EventChallengeRecipeId { get; set; }
		public int EventQuestId { get; set; }
		public int Slot { get; set; }
		public string ChefChallengeType { get; set; }
		public string ToolType { get; set; }
		public int Rating { get; set; }
	}
}
