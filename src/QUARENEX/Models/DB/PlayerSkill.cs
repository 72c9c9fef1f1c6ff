/*
 * Maps a player_skill row: a caller-supplied skill id with its icon name, the diner level stored
 * for unlocking, and an order value.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("player_skill")]
	public class PlayerSkill : IDataAccessObject  {
        [PrimaryKey, Column("player_skill_id")]
        public int PlayerSkillId { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
        [Column("order")]
        public int Order { get; set; }
    }
}
