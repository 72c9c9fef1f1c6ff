namespace QUARENEX.Business
{
	/// <summary>
	/// Keys of GeneralConfig rows.
	/// </summary>
	public class GeneralConfigText
	{
        public const string EventUnlockDinerLevel = "EventUnlockDinerLevel";
        public const string ShopBuyRefreshTime = "ShopBuyRefreshTime";
    }
}
