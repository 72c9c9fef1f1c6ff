// Stand-in for the game-server mail SDK: one reward of a mail.
namespace Melsatra.MailService
{
	public class MailRewardInfo
	{
		public string RewardType;
		public long RewardValue;
	}
}
