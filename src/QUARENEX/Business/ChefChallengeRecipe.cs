namespace QUARENEX.Business
{
	/// <summary>
	/// One slot of a diner level's chef challenge: what it asks for, with which tool and rating.
	/// </summary>
	[System.Serializable]
	public class ChefChallengeRecipe
	{
		public ChefChallengeRecipe()
		{
		}
		public int ChefChallengeRecipeId { get; set; }
		public int DinerLevel { get; set; }
		public int Slot { get; set; }
		public string ChefChallengeType { get; set; }
		public string ToolType { get; set; }
		public int ReferenceId { get; set; }
		public int Rating { get; set; }
		public int CutsceneOrder { get; set; }
	}
}
