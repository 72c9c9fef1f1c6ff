/*
 * Names the int ids of player skills. The values are 1 and then 3 through 17, each used once.
 * Within the ReduceTime and FVBuff groups the tools run Pan, Pot, Oven, Fryer, Fridge, Grill, so a
 * tool's FVBuff id is its ReduceTime id plus 6 (Pan 4 gives 10).
 */
namespace QUARENEX.Business
{
	public class PlayerSkillId
	{
        public const int BonusShopGachaStep = 1;
        public const int ShopBuyRefreshTimeBuff = 3;
        public const int PanReduceTime = 4;
        public const int PotReduceTime = 5;
        public const int OvenReduceTime = 6;
        public const int FryerReduceTime = 7;
        public const int FridgeReduceTime = 8;
        public const int GrillReduceTime = 9;
        public const int PanFVBuff = 10;
        public const int PotFVBuff = 11;
        public const int OvenFVBuff = 12;
        public const int FryerFVBuff = 13;
        public const int FridgeFVBuff = 14;
        public const int GrillFVBuff = 15;
        public const int NormalGachaBonusEnergy = 16;
        public const int EventFVBuff = 17;
    }
}
