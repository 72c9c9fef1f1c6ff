namespace QUARENEX.Business
{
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
