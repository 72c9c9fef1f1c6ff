/*
 * Input kind strings; Coin, Gem, Cash and Ingredient have the same values as the RewardType
 * constants of those names.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventInputType
	{
        public const string Video = "Video";
        public const string Coin = "Coin";
        public const string Gem = "Gem";
        public const string Cash = "Cash";
        public const string Ingredient = "Ingredient";
    }
}
