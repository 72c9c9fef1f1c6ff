/*
 * One reward entry. Rows sharing a RewardGroup number belong together, and each names a RewardType
 * string, a reference id, an amount and a duration.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class Reward 
	{
		public Reward()
		{
		}
		public int RewardId { get; set; }
		public int RewardGroup { get; set; }
		public string RewardType { get; set; }
		public int RewardReferenceId { get; set; }
		public int RewardAmount { get; set; }
		public int RewardDuration { get; set; }
	}
}
