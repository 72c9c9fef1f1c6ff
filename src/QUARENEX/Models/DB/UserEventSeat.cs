/*
 * Maps rows of the user_event_seat table. Seat is the caller-set primary key, so there is at most
 * one row per seat, and each row records a sequence, an event, a quest, a guest, an action type
 * and a remaining time.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_event_seat")]
	public class UserEventSeat : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("seat")]
		public int Seat { get; set; }

		[Column("sequence")]
		public int Sequence { get; set; }

		[Column("event_id")]
		public int EventId { get; set; }

		[Column("event_quest_id")]
		public int EventQuestId { get; set; }

		[Column("guest_id")]
		public int GuestId { get; set; }

		[Column("action_type")]
		public string ActionType { get; set; }

		[Column("remain_time")]
		public int RemainTime { get; set; }
	}
}
