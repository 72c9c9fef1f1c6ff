// Stand-in for the game-server event SDK: one scheduled event; times are Unix seconds.
namespace Melsatra.EventService
{
	public class ServerEventInfo
	{
		public int EventId;
		public string AvailVersion = string.Empty;
		public long StartBuyTime;
		public long EndTime;
	}
}
