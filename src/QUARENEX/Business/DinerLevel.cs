namespace QUARENEX.Business
{
	/// <summary>
	/// Diner level row: its reward group, the normal gacha energy and the chef challenge NPCs.
	/// </summary>
	[System.Serializable]
	public class DinerLevel
	{
		public DinerLevel()
		{
		}
		public int Level { get; set; }
		public int RewardGroup { get; set; }
		public int NormalGachaEnergy { get; set; }
		public int ChefChallengeBubbleNpcId { get; set; }
		public int ChefChallengeNpcId { get; set; }
	}
}
