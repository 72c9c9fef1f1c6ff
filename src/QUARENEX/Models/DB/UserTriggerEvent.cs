/*
 * Maps a user_trigger_event row holding a count for one trigger event id.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
    [Table("user_trigger_event")]
    public class UserTriggerEvent : IDataAccessObject
    {
		public UserTriggerEvent ()
		{
        }

        /// <summary>
        /// The caller supplies this key, so the table holds at most one count row per event.
        /// </summary>
        [PrimaryKey, Column("trigger_event_id")]
        public int TriggerEventId { get; set; }

        [Column("trigger_count")]
		public int TriggerCount { get; set; }
    }
}
