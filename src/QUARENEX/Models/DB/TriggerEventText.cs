/*
 * Maps rows of the trigger_event_text table, holding one string per language column for a trigger
 * event and a text type.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("trigger_event_text")]
	public class TriggerEventText : Melsatra.Data.IDataAccessObject
	{	
		[PrimaryKey, AutoIncrement]
		[Column("trigger_event_text_id")]
		public int TriggerEventTextId { get; set; }
		
		/// <summary>
		/// The trigger event tables above index this column, but here it has no index, so a query
		/// filtering on it reads every row.
		/// </summary>
		[Column("trigger_event_id")]
		public int TriggerEventId { get; set; }
		
		[Column("trigger_event_text_type")]
		public string TriggerEventTextType { get; set; }
		
		[Column("text_en")]
		public string TextEN { get; set; }
		
		[Column("text_zhtw")]
		public string TextZHTW { get; set; }
		
		[Column("text_zhcn")]
		public string TextZHCN { get; set; }
		
		[Column("text_jp")]
		public string TextJP { get; set; }
		
		[Column("text_kr")]
		public string TextKR { get; set; }
		
		[Column("text_fr")]
		public string TextFR { get; set; }
		
		[Column("text_th")]
		public string TextTH { get; set; }
	}	
}
