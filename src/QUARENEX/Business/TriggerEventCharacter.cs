/*
 * Places one character in a trigger event scene: the event id, a scene type, a character type, an
 * NPC id, an animation name, a spot, a facing and a flag for moving in.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventCharacter
	{
		public TriggerEventCharacter()
		{
		}
		public int TriggerEventCharacterId { get; set; }
		public int TriggerEventId { get; set; }
		public string SceneType { get; set; }
        public string CharacterType { get; set; }
        public int NpcId { get; set; }
		public string AnimationName { get; set; }
		public string Spot { get; set; }
		public string Facing { get; set; }
		public bool MoveIn { get; set; }
	}
}
