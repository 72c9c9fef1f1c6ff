/*
 * Maps rows of the user_player_skill table, one per caller-supplied skill id, storing its level
 * and a new flag.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_player_skill")]
	public class UserPlayerSkill : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("player_skill_id")]
		public int PlayerSkillId { get; set; }

		[Column("level")]
		public int Level { get; set; }

		[Column("is_new")]
		public bool IsNew { get; set; }
	}
}
