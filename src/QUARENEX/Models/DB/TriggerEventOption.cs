/*
 * Maps rows of the trigger_event_option table. Several rows can share one TriggerEventId, because
 * that column is indexed but not unique.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("trigger_event_option")]
	public class TriggerEventOption : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("trigger_event_option_id")]
		public int TriggerEventOptionId { get; set; }

		/// <summary>
		/// The index speeds up fetching all options of one trigger event, and it allows duplicate
		/// values.
		/// </summary>
		[Indexed, Column("trigger_event_id")]
		public int TriggerEventId { get; set; }

		[Column("weight")]
		public float Weight { get; set; }

		[Column("option_type")]
		public string OptionType { get; set; }

		[Column("output_type")]
		public string OutputType { get; set; }

		[Column("output_reference_id")]
		public int OutputReferenceId { get; set; }

		[Column("output_rating")]
		public int OutputRating { get; set; }

		[Column("output_amount")]
		public float OutputAmount { get; set; }

		[Column("icon")]
		public string Icon { get; set; }
	}
}
