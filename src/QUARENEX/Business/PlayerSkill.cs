/*
 * Describes one player skill as a row: an id, an icon string, the diner level that unlocks it and
 * a sort order.
 */
using SQLite;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class PlayerSkill
	{
		public PlayerSkill()
		{
		}
		public int PlayerSkillId { get; set; }
		public string Icon { get; set; }
		public int UnlockDinerLevel { get; set; }
		public int Order { get; set; }
	}
}
