/*
 * Four store kind strings, each equal to its name, for StoreProduct.StoreType.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class StoreType
	{
		public const string Booster = "Booster";
		public const string StoreBundle = "StoreBundle";
	    public const string Store = "Store";
        public const string StarterPack = "StarterPack";
    }
}
