namespace QUARENEX.Business
{
	/// <summary>
	/// Customization bonus kinds as strings; each must match Customization.BonusType in the data.
	/// </summary>
	public class BonusType
	{
        public const string BonusEnergy = "BonusEnergy";
        public const string BonusEventPoint = "BonusEventPoint";
        public const string DoubleShopGachaBonus = "DoubleShopGachaBonus";
        public const string DoubleVideoEventReward = "DoubleVideoEventReward";
        public const string FVBuff = "FVBuff";
        public const string PassiveGem = "PassiveGem";
        public const string ReduceEnergyRecoverTime = "ReduceEnergyRecoverTime";
        public const string ServeCoin = "ServeCoin";
    }
}
