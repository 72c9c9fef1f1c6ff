/*
 * Maps a trigger_event row: a caller-supplied id, a diner level range, an event type, an npc id,
 * an input type and amount, and a reward trigger count.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("trigger_event")]
	public class TriggerEvent : IDataAccessObject  {
        [PrimaryKey, Column("trigger_event_id")]
        public int TriggerEventId { get; set; }
        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }
        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        [Column("trigger_event_type")]
        public string TriggerEventType { get; set; }
        /// <summary>
        /// NpcId matches the key column name of the npc table, but no foreign key is declared.
        /// </summary>
        [Column("npc_id")]
        public int NpcId { get; set; }
        [Column("input_type")]
        public string InputType { get; set; }
        [Column("input_amount")]
        public int InputAmount { get; set; }
        [Column("reward_trigger_count")]
        public int RewardTriggerCount { get; set; }
    }
}
