/*
 * Option strings; each has a scene key formed as Result plus its value, so Yes1 goes with
 * ResultYes1 and No with ResultNo.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventOptionType
	{
        public const string Yes1 = "Yes1";
        public const string Yes2 = "Yes2";
        public const string YesReward = "YesReward";
        public const string No = "No";
    }
}
