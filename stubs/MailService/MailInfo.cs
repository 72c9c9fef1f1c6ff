// Stand-in for the game-server mail SDK: one mail as the server sends it.
using System.Collections.Generic;

namespace Melsatra.MailService
{
	public class MailInfo
	{
		public int MailId;
		public string Title;
		public string Message;
		public List<MailRewardInfo> RewardList = new List<MailRewardInfo>();
	}
}
