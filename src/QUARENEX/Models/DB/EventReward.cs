/*
 * Maps the event_reward table, giving for each event level the event points required and the
 * reward group granted.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Only EventId is indexed; Level and RequireEventPoint carry no index or uniqueness, so the
    /// schema does not stop two rows sharing an event and level.
    /// </summary>
    [Table("event_reward")]
    public class EventReward : IDataAccessObject
    {
        /// <summary>
        /// 活動獎勵編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_reward_id")]
        public int EventRewardId { get; set; }

        /// <summary>
        /// 活動編號
        /// </summary>
        [Indexed, Column("event_id")]
        public int EventId { get; set; }

        /// <summary>
        /// 活動等級
        /// </summary>
        [Column("level")]
        public int Level { get; set; }

        /// <summary>
        /// 要求活動點數
        /// </summary>
        [Column("require_event_point")]
        public int RequireEventPoint { get; set; }

        /// <summary>
        /// 獎勵群組
        /// </summary>
        [Column("reward_group")]
        public int RewardGroup { get; set; }
    }
}
