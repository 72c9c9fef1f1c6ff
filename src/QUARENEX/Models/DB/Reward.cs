/*
 * Maps a reward row: an entry in a reward group, with a type string, a reference id, an amount and
 * a duration.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("reward")]
	public class Reward : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("reward_id")]
        public int RewardId { get; set; }
        /// <summary>
        /// This column is indexed but not unique, so one group number can appear on several rows.
        /// </summary>
        [Indexed, Column("reward_group")]
        public int RewardGroup { get; set; }
        [Column("reward_type")]
        public string RewardType { get; set; }
        [Column("reward_reference_id")]
        public int RewardReferenceId { get; set; }
        [Column("reward_amount")]
        public int RewardAmount { get; set; }
        [Column("reward_duration")]
        public int RewardDuration { get; set; }
    }
}
