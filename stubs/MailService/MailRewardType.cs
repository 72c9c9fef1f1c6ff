// Stand-in for the game-server mail SDK: the base of a game's reward type keys.
namespace Melsatra.MailService
{
	public class MailRewardType
	{
	}
}
