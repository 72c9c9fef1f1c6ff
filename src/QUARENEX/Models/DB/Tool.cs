/*
 * Maps a tool row: a caller-supplied tool id with its type, rarity, order, unlock rules, gacha
 * time, skill type and float amount, animator and icon names, and four sound effect names.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("tool")]
	public class Tool : IDataAccessObject  {
        [PrimaryKey, Column("tool_id")]
        public int ToolId { get; set; }
        [Column("tool_type")]
        public string ToolType { get; set; }
        [Column("rarity")]
        public int Rarity { get; set; }
        [Column("order")]
        public int Order { get; set; }
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
        /// <summary>
        /// The unlock columns stand on their own: a level, a type string, an amount and a reference
        /// id, with no constraint among them.
        /// </summary>
        [Column("unlock_type")]
        public string UnlockType { get; set; }
        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }
        [Column("unlock_reference_id")]
        public int UnlockReferenceId { get; set; }
        [Column("gacha_time")]
        public int GachaTime { get; set; }
        [Column("tool_skill_type")]
        public string ToolSkillType { get; set; }
        [Column("tool_skill_amount")]
        public float ToolSkillAmount { get; set; }
        [Column("animator_name")]
        public string AnimatorName { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        /// <summary>
        /// Each of cook, rush, ready and collect has its own column, and each holds a plain sound
        /// name string.
        /// </summary>
        [Column("sfx_cook")]
        public string SFXCook { get; set; }
        [Column("sfx_rush")]
        public string SFXRush { get; set; }
        [Column("sfx_ready")]
        public string SFXReady { get; set; }
        [Column("sfx_collect")]
        public string SFXCollect { get; set; }
    }
}
