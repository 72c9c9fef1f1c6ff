/*
 * The two gacha kind strings, Normal and Premium, each equal to its name.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopGachaType
	{
        public const string Normal = "Normal";
        public const string Premium = "Premium";
    }
}
