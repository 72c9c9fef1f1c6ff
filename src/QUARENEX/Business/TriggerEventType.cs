/*
 * The two trigger event kind strings, Npc and Pet.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventType
	{
        public const string Npc = "Npc";
        public const string Pet = "Pet";
    }
}
