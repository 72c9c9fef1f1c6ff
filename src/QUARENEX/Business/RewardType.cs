/*
 * String keys for kinds of reward. Coin, Gem, Cash and Ingredient have the same values as in
 * TriggerEventInputType, and Gem equals PurchaseType.Gem, so string comparison cannot tell these
 * keys apart.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class RewardType
	{
        public const string Coin = "Coin";
        public const string Gem = "Gem";
        public const string Cash = "Cash";
        public const string MagicPowder = "MagicPowder";
        public const string Ingredient = "Ingredient";
        public const string Customization = "Customization";
        public const string Tool = "Tool";
        public const string Buff = "Buff";
    }
}
