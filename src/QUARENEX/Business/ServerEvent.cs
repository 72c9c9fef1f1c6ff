/*
 * Pairs an event id with a festival type number, and names the event ids as int constants.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ServerEvent
	{
		public ServerEvent()
		{
		}
		public int EventId { get; set; }
		public int FestivalType { get; set; }
	}
    /// <summary>
    /// Event ids 1 to 4; Recipe, ShopBuyConfig and ShopGacha carry int EventId fields of the same
    /// kind.
    /// </summary>
    public class EventId
    {
        public const int Pastry = 1;
        public const int Spooky = 2;
        public const int Autumn = 3;
        public const int Frosty = 4;
    }
}
