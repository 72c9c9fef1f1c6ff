namespace QUARENEX.Business
{
	/// <summary>
	/// Buff ids; each must match Buff.BuffId in the data.
	/// </summary>
	public class BuffType
	{
        public const int SpeedUpCook = 3;
        public const int DoubleIngredient = 2;
    }
}
