/*
 * Holds one tool skill key, BonusDishCount, a value for Tool.ToolSkillType, which goes with the
 * float Tool.ToolSkillAmount.
 */
namespace QUARENEX.Business
{
	public class ToolSkillType
	{
        public const string BonusDishCount = "BonusDishCount";
    }
}
