/*
 * Maps rows of the user_event_record table, one per caller-supplied EventId, each storing that
 * event's reward level.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_event_record")]
	public class UserEventRecord : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("event_id")]
		public int EventId { get; set; }

		[Column("event_reward_level")]
		public int EventRewardLevel { get; set; }
	}
}
