/*
 * Two starter pack state strings, Active and Cooldown, each equal to its name.
 */
namespace QUARENEX.Business
{
	public class StarterPackActionType
	{
        public const string Active = "Active";
        public const string Cooldown = "Cooldown";
    }
}
