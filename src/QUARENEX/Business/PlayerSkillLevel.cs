/*
 * Gives one level of a player skill: the owning skill id, the level number, a float amount for
 * that level, and the currency type and amount an upgrade costs.
 */
using SQLite;

namespace QUARENEX.Business
{
	public class PlayerSkillLevel
	{
		public PlayerSkillLevel()
		{
		}
		public int PlayerSkillLevelId { get; set; }
		public int PlayerSkillId { get; set; }
		public int Level { get; set; }
		public float Amount { get; set; }
		public string UpgradeCurrencyType { get; set; }
		public int UpgradeCurrencyAmount { get; set; }
	}
}
