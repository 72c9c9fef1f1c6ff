/*
 * Output kind strings for trigger event options, each equal to its name: None, six Earn kinds, one
 * unlock, and increase/decrease pairs for cook period, shop price and shop refresh time, with
 * AutoMagicPowder on its own.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventOutputType
	{
        public const string None = "None";
        public const string EarnCoin = "EarnCoin";
        public const string EarnGem = "EarnGem";
        public const string EarnCash = "EarnCash";
        public const string EarnMagicPowder = "EarnMagicPowder";
        public const string EarnIngredient = "EarnIngredient";
        public const string EarnFV = "EarnFV";

        public const string UnlockCustomization = "UnlockCustomization";

        /// <summary>
        /// Each Increase key here has a matching Decrease key, so an effect and its opposite are
        /// separate strings, not one key with a signed amount.
        /// </summary>
        public const string IncreaseCookPeriod = "IncreaseCookPeriod";
        public const string DecreaseCookPeriod = "DecreaseCookPeriod";

        public const string AutoMagicPowder = "AutoMagicPowder";

        public const string IncreaseShopPrice = "IncreaseShopPrice";
        public const string DecreaseShopPrice = "DecreaseShopPrice";

        public const string IncreaseShopRefreshTime = "IncreaseShopRefreshTime";
        public const string DecreaseShopRefreshTime = "DecreaseShopRefreshTime";
	}
}
