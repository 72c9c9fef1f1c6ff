namespace QUARENEX.Business
{
	/// <summary>
	/// Reward group for a number of accepted Facebook invites, and whether it has a special frame.
	/// </summary>
	[System.Serializable]
	public class FBInviteReward
	{
		public FBInviteReward()
		{
		}
		public int InviteCount { get; set; }
		public int RewardGroup { get; set; }
		public int SpecialFrame { get; set; }
	}
}
