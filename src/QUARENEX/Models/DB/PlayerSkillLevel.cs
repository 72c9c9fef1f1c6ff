/*
 * Maps a player_skill_level row: for one skill id and level, a float amount plus an upgrade
 * currency type and amount.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("player_skill_level")]
	public class PlayerSkillLevel : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("player_skill_level_id")]
        public int PlayerSkillLevelId { get; set; }
        /// <summary>
        /// This column is indexed apart from Level, and no unique constraint stops two rows from
        /// sharing a skill id and level.
        /// </summary>
        [Indexed, Column("player_skill_id")]
        public int PlayerSkillId { get; set; }
        [Indexed, Column("level")]
        public int Level { get; set; }
        [Column("amount")]
        public float Amount { get; set; }
        [Column("upgrade_currency_type")]
        public string UpgradeCurrencyType { get; set; }
        [Column("upgrade_currency_amount")]
        public int UpgradeCurrencyAmount { get; set; }
    }
}
